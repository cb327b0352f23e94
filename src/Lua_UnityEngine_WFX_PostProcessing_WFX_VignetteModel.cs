/*
 * Binds WFX_VignetteModel for Lua through SLua: a constructor, the Reset method and a read-write
 * settings property. WFX_PostProcessingModel is registered as its parent type, so inherited
 * members resolve through that table.
 */
using System;
using LuaInterface;
using SLua;
using UnityEngine.WFX_PostProcessing;

public class Lua_UnityEngine_WFX_PostProcessing_WFX_VignetteModel : LuaObject {
    static public void reg(IntPtr l) {
		getTypeTable(l,"WFX_VignetteModel");
		// Reset is registered by function name as an instance method.
		addMember(l,Reset);
		addMember(l,"settings",get_settings,set_settings,true);
		createTypeMetatable(l,constructor, typeof(WFX_VignetteModel),typeof(WFX_PostProcessingModel));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int constructor(IntPtr l) {
		try {
			// The model is built with new and pushed as an object, with the flag first, returning
			// 2.
			var o	= new UnityEngine.WFX_PostProcessing.WFX_VignetteModel();

			pushValue(l,true);
            pushValue(l,(object)o);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int Reset(IntPtr l) {
		try {
			
			var self=(UnityEngine.WFX_PostProcessing.WFX_VignetteModel)checkSelf(l);
			self.Reset();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_settings(IntPtr l) {
		try {
			
			var self=(UnityEngine.WFX_PostProcessing.WFX_VignetteModel)checkSelf(l);
			pushValue(l,true);
			// settings is pushed as an object after the flag.
			pushValue(l,(object)self.settings);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_settings(IntPtr l) {
		try {
			
			var self=(UnityEngine.WFX_PostProcessing.WFX_VignetteModel)checkSelf(l);
			UnityEngine.WFX_PostProcessing.WFX_VignetteModel.Settings v;
			// settings is read with checkValueType rather than checkType, so a whole Settings
			// value is assigned in the next line.
			checkValueType(l,2,out v);
			self.settings = v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
}
