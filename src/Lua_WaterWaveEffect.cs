/*
 * Exposes WaterWaveEffect to Lua through SLua: a constructor, the Wave method and read/write
 * access to seven fields. These are registered under the name WaterWaveEffect with PostEffectBase
 * as the parent type. Each callback fetches the instance from slot 1 with checkSelf, pushes true
 * as a success flag before any result, and turns caught exceptions into Lua errors with
 * error(l,e). The object is handled by reference, so field writes land directly on the instance
 * Lua holds and need no write-back.
 */
using System;
using SLua;
using LuaInterface;
public class Lua_WaterWaveEffect : LuaObject {
	public Lua_WaterWaveEffect() {}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int constructor(IntPtr l) {	
		try {
			WaterWaveEffect o;
			o=new WaterWaveEffect();
			pushValue(l,true);
			pushValue(l,o);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int Wave(IntPtr l) {
		try {
			// The explicit cast throws if slot 1 holds some other object, and the catch reports
			// that as a Lua error instead of letting it escape the callback.
			WaterWaveEffect self=(WaterWaveEffect)checkSelf(l);
			UnityEngine.Vector3 a1;
			checkType(l,2,out a1);
			System.Boolean a2;
			checkType(l,3,out a2);
			self.Wave(a1,a2);
			// Only the success flag is returned to Lua.
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_waveLifeTime(IntPtr l) {
		try {
			WaterWaveEffect self=(WaterWaveEffect)checkSelf(l);
			pushValue(l,true);
			// Getters return 2: the flag and the field's value.
			pushValue(l,self.waveLifeTime);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_waveLifeTime(IntPtr l) {
		try {
			WaterWaveEffect self=(WaterWaveEffect)checkSelf(l);
			System.Single v;
			checkType(l,2,out v);
			// No setBack follows, because self is the same object Lua holds; the other setters
			// here rely on this too.
			self.waveLifeTime=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_isIgnoreTimeScale(IntPtr l) {
		try {
			WaterWaveEffect self=(WaterWaveEffect)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.isIgnoreTimeScale);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_isIgnoreTimeScale(IntPtr l) {
		try {
			WaterWaveEffect self=(WaterWaveEffect)checkSelf(l);
			System.Boolean v;
			checkType(l,2,out v);
			self.isIgnoreTimeScale=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_distanceFactor(IntPtr l) {
		try {
			WaterWaveEffect self=(WaterWaveEffect)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.distanceFactor);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_distanceFactor(IntPtr l) {
		try {
			WaterWaveEffect self=(WaterWaveEffect)checkSelf(l);
			System.Single v;
			checkType(l,2,out v);
			self.distanceFactor=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_timeFactor(IntPtr l) {
		try {
			WaterWaveEffect self=(WaterWaveEffect)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.timeFactor);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_timeFactor(IntPtr l) {
		try {
			WaterWaveEffect self=(WaterWaveEffect)checkSelf(l);
			System.Single v;
			checkType(l,2,out v);
			self.timeFactor=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_totalFactor(IntPtr l) {
		try {
			WaterWaveEffect self=(WaterWaveEffect)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.totalFactor);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_totalFactor(IntPtr l) {
		try {
			WaterWaveEffect self=(WaterWaveEffect)checkSelf(l);
			System.Single v;
			checkType(l,2,out v);
			self.totalFactor=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_waveWidth(IntPtr l) {
		try {
			WaterWaveEffect self=(WaterWaveEffect)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.waveWidth);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_waveWidth(IntPtr l) {
		try {
			WaterWaveEffect self=(WaterWaveEffect)checkSelf(l);
			System.Single v;
			checkType(l,2,out v);
			self.waveWidth=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_waveSpeed(IntPtr l) {
		try {
			WaterWaveEffect self=(WaterWaveEffect)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.waveSpeed);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_waveSpeed(IntPtr l) {
		try {
			WaterWaveEffect self=(WaterWaveEffect)checkSelf(l);
			System.Single v;
			checkType(l,2,out v);
			self.waveSpeed=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	static public void reg(IntPtr l) {
		// Opens the type table that the addMember calls fill and createTypeMetatable finishes, so
		// this call must come first.
		getTypeTable(l,"WaterWaveEffect");
		// The method is registered from the delegate alone, so its Lua name is taken from the
		// callback's name, Wave.
		addMember(l,Wave);
		// The true flag marks these fields as instance members read through checkSelf.
		addMember(l,"waveLifeTime",get_waveLifeTime,set_waveLifeTime,true);
		addMember(l,"isIgnoreTimeScale",get_isIgnoreTimeScale,set_isIgnoreTimeScale,true);
		addMember(l,"distanceFactor",get_distanceFactor,set_distanceFactor,true);
		addMember(l,"timeFactor",get_timeFactor,set_timeFactor,true);
		addMember(l,"totalFactor",get_totalFactor,set_totalFactor,true);
		addMember(l,"waveWidth",get_waveWidth,set_waveWidth,true);
		addMember(l,"waveSpeed",get_waveSpeed,set_waveSpeed,true);
		// Links constructor and names PostEffectBase as the parent type for Lua-side lookup.
		createTypeMetatable(l,constructor, typeof(WaterWaveEffect),typeof(PostEffectBase));
	}
}
