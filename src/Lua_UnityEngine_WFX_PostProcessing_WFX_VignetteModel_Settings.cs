/*
 * Exposes the Settings value type of WFX_VignetteModel to Lua through SLua. reg builds a type
 * table named WFX_VignetteModelSettings, attaches a getter and setter for each of nine fields plus
 * a read-only defaultSettings, and installs constructor. Every callback follows one stack
 * protocol: slot 1 holds the Settings value, slot 2 any new value, and true is pushed as a success
 * flag before any result. When an exception is caught, the callback returns error(l,e) instead.
 * Because Settings is registered with System.ValueType as its parent, each setter must write its
 * edited copy back with setBack.
 */
using System;
using SLua;
using LuaInterface;
public class Lua_UnityEngine_WFX_PostProcessing_WFX_VignetteModel_Settings : LuaObject {
	public Lua_UnityEngine_WFX_PostProcessing_WFX_VignetteModel_Settings() {}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int constructor(IntPtr l) {	
		try {
			UnityEngine.WFX_PostProcessing.WFX_VignetteModel.Settings o;
			o=new UnityEngine.WFX_PostProcessing.WFX_VignetteModel.Settings();
			pushValue(l,true);
			pushValue(l,o);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_mode(IntPtr l) {	
		try {
			UnityEngine.WFX_PostProcessing.WFX_VignetteModel.Settings self;
			// checkValueType reads the value at slot 1 into a local, so self here is a copy, and
			// reading from a copy is enough for a getter.
			checkValueType(l,1,out self);
			pushValue(l,true);
			// The enum is pushed as its underlying int, so Lua sees mode as a number; set_mode
			// converts it back with checkEnum.
			pushEnum(l,(int)self.mode);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_mode(IntPtr l) {	
		try {
			UnityEngine.WFX_PostProcessing.WFX_VignetteModel.Settings self;
			// Edits below change only this local copy until setBack runs.
			checkValueType(l,1,out self);
			UnityEngine.WFX_PostProcessing.WFX_VignetteModel.Mode v;
			checkEnum(l,2,out v);
			self.mode=v;
			// Without setBack, the assignment above would stay on the C# copy and the Lua-side
			// value in slot 1 would keep its old mode. Every setter in this class repeats this
			// write-back.
			setBack(l,self);
			pushValue(l,true);
			// Only the success flag is counted, so a setter hands no value back to Lua.
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_color(IntPtr l) {	
		try {
			UnityEngine.WFX_PostProcessing.WFX_VignetteModel.Settings self;
			checkValueType(l,1,out self);
			pushValue(l,true);
			pushValue(l,self.color);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_color(IntPtr l) {	
		try {
			UnityEngine.WFX_PostProcessing.WFX_VignetteModel.Settings self;
			checkValueType(l,1,out self);
			UnityEngine.Color v;
			// checkType converts slot 2 into a Color; if the conversion throws, the catch below
			// reports it through error(l,e).
			checkType(l,2,out v);
			self.color=v;
			setBack(l,self);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_center(IntPtr l) {	
		try {
			UnityEngine.WFX_PostProcessing.WFX_VignetteModel.Settings self;
			checkValueType(l,1,out self);
			pushValue(l,true);
			pushValue(l,self.center);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_center(IntPtr l) {	
		try {
			UnityEngine.WFX_PostProcessing.WFX_VignetteModel.Settings self;
			checkValueType(l,1,out self);
			UnityEngine.Vector2 v;
			checkType(l,2,out v);
			self.center=v;
			setBack(l,self);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_intensity(IntPtr l) {	
		try {
			UnityEngine.WFX_PostProcessing.WFX_VignetteModel.Settings self;
			checkValueType(l,1,out self);
			pushValue(l,true);
			pushValue(l,self.intensity);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_intensity(IntPtr l) {	
		try {
			UnityEngine.WFX_PostProcessing.WFX_VignetteModel.Settings self;
			checkValueType(l,1,out self);
			System.Single v;
			checkType(l,2,out v);
			self.intensity=v;
			setBack(l,self);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_smoothness(IntPtr l) {	
		try {
			UnityEngine.WFX_PostProcessing.WFX_VignetteModel.Settings self;
			checkValueType(l,1,out self);
			pushValue(l,true);
			pushValue(l,self.smoothness);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_smoothness(IntPtr l) {	
		try {
			UnityEngine.WFX_PostProcessing.WFX_VignetteModel.Settings self;
			checkValueType(l,1,out self);
			System.Single v;
			checkType(l,2,out v);
			self.smoothness=v;
			setBack(l,self);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_roundness(IntPtr l) {	
		try {
			UnityEngine.WFX_PostProcessing.WFX_VignetteModel.Settings self;
			checkValueType(l,1,out self);
			pushValue(l,true);
			pushValue(l,self.roundness);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_roundness(IntPtr l) {	
		try {
			UnityEngine.WFX_PostProcessing.WFX_VignetteModel.Settings self;
			checkValueType(l,1,out self);
			System.Single v;
			checkType(l,2,out v);
			self.roundness=v;
			setBack(l,self);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_mask(IntPtr l) {	
		try {
			UnityEngine.WFX_PostProcessing.WFX_VignetteModel.Settings self;
			checkValueType(l,1,out self);
			pushValue(l,true);
			pushValue(l,self.mask);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_mask(IntPtr l) {	
		try {
			UnityEngine.WFX_PostProcessing.WFX_VignetteModel.Settings self;
			checkValueType(l,1,out self);
			UnityEngine.Texture v;
			// The generic overload is used because mask is a Texture object reference rather than
			// a value type.
			checkType<UnityEngine.Texture>(l,2,out v);
			self.mask=v;
			setBack(l,self);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_opacity(IntPtr l) {	
		try {
			UnityEngine.WFX_PostProcessing.WFX_VignetteModel.Settings self;
			checkValueType(l,1,out self);
			pushValue(l,true);
			pushValue(l,self.opacity);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_opacity(IntPtr l) {	
		try {
			UnityEngine.WFX_PostProcessing.WFX_VignetteModel.Settings self;
			checkValueType(l,1,out self);
			System.Single v;
			checkType(l,2,out v);
			self.opacity=v;
			setBack(l,self);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_rounded(IntPtr l) {	
		try {
			UnityEngine.WFX_PostProcessing.WFX_VignetteModel.Settings self;
			checkValueType(l,1,out self);
			pushValue(l,true);
			pushValue(l,self.rounded);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_rounded(IntPtr l) {	
		try {
			UnityEngine.WFX_PostProcessing.WFX_VignetteModel.Settings self;
			checkValueType(l,1,out self);
			System.Boolean v;
			checkType(l,2,out v);
			self.rounded=v;
			setBack(l,self);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_defaultSettings(IntPtr l) {	
		try {
			pushValue(l,true);
			pushValue(l,UnityEngine.WFX_PostProcessing.WFX_VignetteModel.Settings.defaultSettings);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	/// <summary>
	/// getTypeTable opens the table that each addMember fills, and createTypeMetatable finishes it,
	/// so these calls must stay in this order.
	/// </summary>
	static public void reg(IntPtr l) {
		getTypeTable(l,"WFX_VignetteModelSettings");
		addMember(l,"mode",get_mode,set_mode,true);
		addMember(l,"color",get_color,set_color,true);
		addMember(l,"center",get_center,set_center,true);
		addMember(l,"intensity",get_intensity,set_intensity,true);
		addMember(l,"smoothness",get_smoothness,set_smoothness,true);
		addMember(l,"roundness",get_roundness,set_roundness,true);
		addMember(l,"mask",get_mask,set_mask,true);
		addMember(l,"opacity",get_opacity,set_opacity,true);
		addMember(l,"rounded",get_rounded,set_rounded,true);
		// A null setter leaves defaultSettings read-only from Lua, and false marks it as not tied
		// to an instance.
		addMember(l,"defaultSettings",get_defaultSettings,null,false);
		// Binds constructor as the Lua-side constructor and records System.ValueType as the
		// parent, which matches the copy-and-setBack handling above.
		createTypeMetatable(l,constructor, typeof(UnityEngine.WFX_PostProcessing.WFX_VignetteModel.Settings),typeof(System.ValueType));
	}
}
