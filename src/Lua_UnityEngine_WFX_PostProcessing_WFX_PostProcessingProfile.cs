/*
 * Binds WFX_PostProcessingProfile for Lua through SLua. reg exposes the bloom, colorGrading and
 * vignette model references as read-write instance properties and registers a constructor. Each
 * getter returns the flag plus the model; each setter checks the model type in slot 2, stores it
 * and returns only the flag.
 */
using System;
using LuaInterface;
using SLua;
using UnityEngine;
using UnityEngine.WFX_PostProcessing;

public class Lua_UnityEngine_WFX_PostProcessing_WFX_PostProcessingProfile : LuaObject {
    static public void reg(IntPtr l) {
		getTypeTable(l,"WFX_PostProcessingProfile");
		addMember(l,"bloom",get_bloom,set_bloom,true);
		addMember(l,"colorGrading",get_colorGrading,set_colorGrading,true);
		addMember(l,"vignette",get_vignette,set_vignette,true);
		// Unlike the behaviour binding, this passes a constructor, so Lua can create profiles;
		// ScriptableObject is the parent type for member lookup.
		createTypeMetatable(l,constructor, typeof(WFX_PostProcessingProfile),typeof(ScriptableObject));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int constructor(IntPtr l) {
		try {
			// A ScriptableObject is built with ScriptableObject.CreateInstance, as Unity asks, not with new.
			var o	= ScriptableObject.CreateInstance<UnityEngine.WFX_PostProcessing.WFX_PostProcessingProfile>();

			// The flag and the new profile are pushed, so Lua gets 2 values.
			pushValue(l,true);
            pushValue(l,o);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_bloom(IntPtr l) {
		try {
			
			var self=(UnityEngine.WFX_PostProcessing.WFX_PostProcessingProfile)checkSelf(l);
			pushValue(l,true);
			// The model object itself is pushed, not a copy of its settings.
			pushValue(l,self.bloom);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_bloom(IntPtr l) {
		try {
			
			var self=(UnityEngine.WFX_PostProcessing.WFX_PostProcessingProfile)checkSelf(l);
			UnityEngine.WFX_PostProcessing.WFX_BloomModel arg0;
			// slot 2 must hold a WFX_BloomModel; a wrong type throws into the catch, and
			// self.bloom is left as it was.
			checkType<UnityEngine.WFX_PostProcessing.WFX_BloomModel>(l,2,out arg0);
			self.bloom = arg0;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_colorGrading(IntPtr l) {
		try {
			
			var self=(UnityEngine.WFX_PostProcessing.WFX_PostProcessingProfile)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.colorGrading);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_colorGrading(IntPtr l) {
		try {
			
			var self=(UnityEngine.WFX_PostProcessing.WFX_PostProcessingProfile)checkSelf(l);
			UnityEngine.WFX_PostProcessing.WFX_ColorGradingModel arg0;
			// Same check-then-assign pattern as set_bloom, for the color grading model.
			checkType<UnityEngine.WFX_PostProcessing.WFX_ColorGradingModel>(l,2,out arg0);
			self.colorGrading = arg0;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int get_vignette(IntPtr l) {
		try {
			
			var self=(UnityEngine.WFX_PostProcessing.WFX_PostProcessingProfile)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.vignette);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static public int set_vignette(IntPtr l) {
		try {
			
			var self=(UnityEngine.WFX_PostProcessing.WFX_PostProcessingProfile)checkSelf(l);
			UnityEngine.WFX_PostProcessing.WFX_VignetteModel arg0;
			checkType<UnityEngine.WFX_PostProcessing.WFX_VignetteModel>(l,2,out arg0);
			// Same pattern again for the vignette model.
			self.vignette = arg0;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
}
