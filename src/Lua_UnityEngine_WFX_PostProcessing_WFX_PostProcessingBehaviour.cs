/*
 * Exposes WFX_PostProcessingBehaviour to Lua through SLua: each static method here reads its
 * arguments from the Lua stack, works on the behaviour or its static fields, and pushes results
 * back. reg builds the Lua type table once, binding these wrappers as methods or as property
 * getters and setters, and must be called before scripts use the type. Every wrapper pushes a
 * leading true and returns how many values it pushed, so Lua tells success from failure.
 * Exceptions are turned into Lua errors by LuaObject.error instead of escaping into the native
 * caller.
 */
using System;
using SLua;
using LuaInterface;
using UnityEngine;
using UnityEngine.WFX_PostProcessing;
using System.Collections.Generic;
public class Lua_UnityEngine_WFX_PostProcessing_WFX_PostProcessingBehaviour : LuaObject
{
	/// <summary>
	/// Instance method wrapper: checkSelf takes the behaviour from stack slot 1.
	/// DestroyRenderTarget returns nothing, so only the success flag is pushed and the count is 1.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int DestroyRenderTarget(IntPtr l)
	{
		int result;
		// The try/catch is the same in every wrapper: a bad argument type or a throwing call lands
		// in LuaObject.error, and its return value becomes the result count.
		try
		{
			WFX_PostProcessingBehaviour wFX_PostProcessingBehaviour = (WFX_PostProcessingBehaviour)LuaObject.checkSelf(l);
			wFX_PostProcessingBehaviour.DestroyRenderTarget();
			// The leading true is the success flag that precedes any real results; the count
			// includes it.
			LuaObject.pushValue(l, true);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaObject.error(l, e);
		}
		return result;
	}

	/// <summary>
	/// Static method wrapper: there is no self, so the shader is the first argument, in slot 1. The
	/// _s suffix is the name reg's name-based addMember sees for this function.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int CheckShaderAndCreateMaterial_s(IntPtr l)
	{
		int result;
		try
		{
			Shader shader;
			LuaObject.checkType<Shader>(l, 1, out shader);
			Material o = WFX_PostProcessingBehaviour.CheckShaderAndCreateMaterial(shader);
			// Two values go back, the flag and the created material, so the count is 2.
			LuaObject.pushValue(l, true);
			LuaObject.pushValue(l, o);
			result = 2;
		}
		catch (Exception e)
		{
			result = LuaObject.error(l, e);
		}
		return result;
	}

	/// <summary>
	/// Getter for a static field: no checkSelf, so it needs no instance and reg registers it with
	/// the instance flag false.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_isOpenProcess(IntPtr l)
	{
		int result;
		try
		{
			LuaObject.pushValue(l, true);
			LuaObject.pushValue(l, WFX_PostProcessingBehaviour.isOpenProcess);
			result = 2;
		}
		catch (Exception e)
		{
			result = LuaObject.error(l, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int set_isOpenProcess(IntPtr l)
	{
		int result;
		try
		{
			bool value;
			// The new value is read from slot 2, the same slot the instance setters use; slot 1 is
			// not read here.
			LuaObject.checkType(l, 2, out value);
			WFX_PostProcessingBehaviour.isOpenProcess = value;
			LuaObject.pushValue(l, true);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaObject.error(l, e);
		}
		return result;
	}

	/// <summary>
	/// Static getter for customScale, shaped like get_isOpenProcess.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_customScale(IntPtr l)
	{
		int result;
		try
		{
			LuaObject.pushValue(l, true);
			LuaObject.pushValue(l, WFX_PostProcessingBehaviour.customScale);
			result = 2;
		}
		catch (Exception e)
		{
			result = LuaObject.error(l, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int set_customScale(IntPtr l)
	{
		int result;
		try
		{
			float value;
			// checkType reads the Lua number into a float before it is stored in the static field.
			LuaObject.checkType(l, 2, out value);
			WFX_PostProcessingBehaviour.customScale = value;
			LuaObject.pushValue(l, true);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaObject.error(l, e);
		}
		return result;
	}

	/// <summary>
	/// Instance property getter: the behaviour comes from slot 1 and the profile object is pushed
	/// after the flag.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_profile(IntPtr l)
	{
		int result;
		try
		{
			WFX_PostProcessingBehaviour wFX_PostProcessingBehaviour = (WFX_PostProcessingBehaviour)LuaObject.checkSelf(l);
			LuaObject.pushValue(l, true);
			LuaObject.pushValue(l, wFX_PostProcessingBehaviour.profile);
			result = 2;
		}
		catch (Exception e)
		{
			result = LuaObject.error(l, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int set_profile(IntPtr l)
	{
		int result;
		try
		{
			WFX_PostProcessingBehaviour wFX_PostProcessingBehaviour = (WFX_PostProcessingBehaviour)LuaObject.checkSelf(l);
			WFX_PostProcessingProfile profile;
			// The profile must be a WFX_PostProcessingProfile object in slot 2, or checkType
			// throws and the catch reports it.
			LuaObject.checkType<WFX_PostProcessingProfile>(l, 2, out profile);
			wFX_PostProcessingBehaviour.profile = profile;
			LuaObject.pushValue(l, true);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaObject.error(l, e);
		}
		return result;
	}

	/// <summary>
	/// The bool getters and setters from here on follow the same pattern: self in slot 1, the new
	/// value in slot 2, and 2 results for get or 1 for set.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_isBoomEnable(IntPtr l)
	{
		int result;
		try
		{
			WFX_PostProcessingBehaviour wFX_PostProcessingBehaviour = (WFX_PostProcessingBehaviour)LuaObject.checkSelf(l);
			LuaObject.pushValue(l, true);
			LuaObject.pushValue(l, wFX_PostProcessingBehaviour.isBoomEnable);
			result = 2;
		}
		catch (Exception e)
		{
			result = LuaObject.error(l, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int set_isBoomEnable(IntPtr l)
	{
		int result;
		try
		{
			WFX_PostProcessingBehaviour wFX_PostProcessingBehaviour = (WFX_PostProcessingBehaviour)LuaObject.checkSelf(l);
			bool value;
			LuaObject.checkType(l, 2, out value);
			wFX_PostProcessingBehaviour.isBoomEnable = value;
			LuaObject.pushValue(l, true);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaObject.error(l, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_isColorGradingEndable(IntPtr l)
	{
		int result;
		try
		{
			WFX_PostProcessingBehaviour wFX_PostProcessingBehaviour = (WFX_PostProcessingBehaviour)LuaObject.checkSelf(l);
			LuaObject.pushValue(l, true);
			LuaObject.pushValue(l, wFX_PostProcessingBehaviour.isColorGradingEndable);
			result = 2;
		}
		catch (Exception e)
		{
			result = LuaObject.error(l, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int set_isColorGradingEndable(IntPtr l)
	{
		int result;
		try
		{
			WFX_PostProcessingBehaviour wFX_PostProcessingBehaviour = (WFX_PostProcessingBehaviour)LuaObject.checkSelf(l);
			bool value;
			LuaObject.checkType(l, 2, out value);
			wFX_PostProcessingBehaviour.isColorGradingEndable = value;
			LuaObject.pushValue(l, true);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaObject.error(l, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_isVignetteEndable(IntPtr l)
	{
		int result;
		try
		{
			WFX_PostProcessingBehaviour wFX_PostProcessingBehaviour = (WFX_PostProcessingBehaviour)LuaObject.checkSelf(l);
			LuaObject.pushValue(l, true);
			LuaObject.pushValue(l, wFX_PostProcessingBehaviour.isVignetteEndable);
			result = 2;
		}
		catch (Exception e)
		{
			result = LuaObject.error(l, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int set_isVignetteEndable(IntPtr l)
	{
		int result;
		try
		{
			WFX_PostProcessingBehaviour wFX_PostProcessingBehaviour = (WFX_PostProcessingBehaviour)LuaObject.checkSelf(l);
			bool value;
			LuaObject.checkType(l, 2, out value);
			wFX_PostProcessingBehaviour.isVignetteEndable = value;
			LuaObject.pushValue(l, true);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaObject.error(l, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_customWidth(IntPtr l)
	{
		int result;
		try
		{
			WFX_PostProcessingBehaviour wFX_PostProcessingBehaviour = (WFX_PostProcessingBehaviour)LuaObject.checkSelf(l);
			LuaObject.pushValue(l, true);
			LuaObject.pushValue(l, wFX_PostProcessingBehaviour.customWidth);
			result = 2;
		}
		catch (Exception e)
		{
			result = LuaObject.error(l, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int set_customWidth(IntPtr l)
	{
		int result;
		try
		{
			WFX_PostProcessingBehaviour wFX_PostProcessingBehaviour = (WFX_PostProcessingBehaviour)LuaObject.checkSelf(l);
			int val;
			// checkType converts the Lua number in slot 2 to an int for the width.
			LuaObject.checkType(l, 2, out val);
			wFX_PostProcessingBehaviour.customWidth = val;
			LuaObject.pushValue(l, true);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaObject.error(l, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_customHeight(IntPtr l)
	{
		int result;
		try
		{
			WFX_PostProcessingBehaviour wFX_PostProcessingBehaviour = (WFX_PostProcessingBehaviour)LuaObject.checkSelf(l);
			LuaObject.pushValue(l, true);
			LuaObject.pushValue(l, wFX_PostProcessingBehaviour.customHeight);
			result = 2;
		}
		catch (Exception e)
		{
			result = LuaObject.error(l, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int set_customHeight(IntPtr l)
	{
		int result;
		try
		{
			WFX_PostProcessingBehaviour wFX_PostProcessingBehaviour = (WFX_PostProcessingBehaviour)LuaObject.checkSelf(l);
			int val;
			// Height is read as an int from slot 2, like customWidth.
			LuaObject.checkType(l, 2, out val);
			wFX_PostProcessingBehaviour.customHeight = val;
			LuaObject.pushValue(l, true);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaObject.error(l, e);
		}
		return result;
	}

	/// <summary>
	/// Write-only binding for the OnRenderTextureChange delegate. reg gives it no getter, so Lua
	/// can only assign it, add to it or remove from it, and the op code from checkDelegate chooses
	/// which.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int set_OnRenderTextureChange(IntPtr l)
	{
		int result;
		try
		{
			WFX_PostProcessingBehaviour wFX_PostProcessingBehaviour = (WFX_PostProcessingBehaviour)LuaObject.checkSelf(l);
			Action action;
			// checkDelegate turns the Lua value in slot 2 into an Action and returns an op code: 0
			// replaces, 1 adds, 2 removes.
			int op = LuaDelegation.checkDelegate(l, 2, out action);
			if (op == 0)
			{
				// Plain assignment replaces the whole invocation list, so any handlers added
				// earlier, including ones set from C#, are dropped.
				wFX_PostProcessingBehaviour.OnRenderTextureChange = action;
			}
			else if (op == 1)
			{
				Action handlers = wFX_PostProcessingBehaviour.OnRenderTextureChange;
				// Delegate.Combine with a null current list just returns action, so adding to an
				// empty delegate works.
				handlers = (Action)Delegate.Combine(handlers, action);
				wFX_PostProcessingBehaviour.OnRenderTextureChange = handlers;
			}
			else if (op == 2)
			{
				Action handlers = wFX_PostProcessingBehaviour.OnRenderTextureChange;
				// Delegate.Remove takes out the last occurrence of action. If action is not in the
				// list, the list comes back unchanged, and removing the only handler leaves null.
				handlers = (Action)Delegate.Remove(handlers, action);
				wFX_PostProcessingBehaviour.OnRenderTextureChange = handlers;
			}
			// An op value outside 0 to 2 changes nothing but still reports success.
			LuaObject.pushValue(l, true);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaObject.error(l, e);
		}
		return result;
	}

	/// <summary>
	/// Read-only from Lua: reg passes null as the setter for destRenderTextrue, matRender and
	/// matAdditive.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_destRenderTextrue(IntPtr l)
	{
		int result;
		try
		{
			WFX_PostProcessingBehaviour wFX_PostProcessingBehaviour = (WFX_PostProcessingBehaviour)LuaObject.checkSelf(l);
			LuaObject.pushValue(l, true);
			LuaObject.pushValue(l, wFX_PostProcessingBehaviour.destRenderTextrue);
			result = 2;
		}
		catch (Exception e)
		{
			result = LuaObject.error(l, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_matRender(IntPtr l)
	{
		int result;
		try
		{
			WFX_PostProcessingBehaviour wFX_PostProcessingBehaviour = (WFX_PostProcessingBehaviour)LuaObject.checkSelf(l);
			LuaObject.pushValue(l, true);
			LuaObject.pushValue(l, wFX_PostProcessingBehaviour.matRender);
			result = 2;
		}
		catch (Exception e)
		{
			result = LuaObject.error(l, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	public static int get_matAdditive(IntPtr l)
	{
		int result;
		try
		{
			WFX_PostProcessingBehaviour wFX_PostProcessingBehaviour = (WFX_PostProcessingBehaviour)LuaObject.checkSelf(l);
			LuaObject.pushValue(l, true);
			LuaObject.pushValue(l, wFX_PostProcessingBehaviour.matAdditive);
			result = 2;
		}
		catch (Exception e)
		{
			result = LuaObject.error(l, e);
		}
		return result;
	}

	/// <summary>
	/// Registration runs in a fixed order: getTypeTable opens the table, addMember fills it, and
	/// createTypeMetatable closes it last. For properties the final bool tells instance members
	/// (true) from static ones (false).
	/// </summary>
	public static void reg(IntPtr l)
	{
		LuaObject.getTypeTable(l, "WFX_PostProcessingBehaviour");
		// Method members are registered without an explicit name; addMember takes the name from
		// the function itself.
		LuaObject.addMember(l, new LuaCSFunction(Lua_UnityEngine_WFX_PostProcessing_WFX_PostProcessingBehaviour.DestroyRenderTarget));
		LuaObject.addMember(l, new LuaCSFunction(Lua_UnityEngine_WFX_PostProcessing_WFX_PostProcessingBehaviour.CheckShaderAndCreateMaterial_s));
		// isOpenProcess and customScale are registered with false because their wrappers use
		// static fields.
		LuaObject.addMember(l, "isOpenProcess", new LuaCSFunction(Lua_UnityEngine_WFX_PostProcessing_WFX_PostProcessingBehaviour.get_isOpenProcess), new LuaCSFunction(Lua_UnityEngine_WFX_PostProcessing_WFX_PostProcessingBehaviour.set_isOpenProcess), false);
		LuaObject.addMember(l, "customScale", new LuaCSFunction(Lua_UnityEngine_WFX_PostProcessing_WFX_PostProcessingBehaviour.get_customScale), new LuaCSFunction(Lua_UnityEngine_WFX_PostProcessing_WFX_PostProcessingBehaviour.set_customScale), false);
		LuaObject.addMember(l, "profile", new LuaCSFunction(Lua_UnityEngine_WFX_PostProcessing_WFX_PostProcessingBehaviour.get_profile), new LuaCSFunction(Lua_UnityEngine_WFX_PostProcessing_WFX_PostProcessingBehaviour.set_profile), true);
		LuaObject.addMember(l, "isBoomEnable", new LuaCSFunction(Lua_UnityEngine_WFX_PostProcessing_WFX_PostProcessingBehaviour.get_isBoomEnable), new LuaCSFunction(Lua_UnityEngine_WFX_PostProcessing_WFX_PostProcessingBehaviour.set_isBoomEnable), true);
		LuaObject.addMember(l, "isColorGradingEndable", new LuaCSFunction(Lua_UnityEngine_WFX_PostProcessing_WFX_PostProcessingBehaviour.get_isColorGradingEndable), new LuaCSFunction(Lua_UnityEngine_WFX_PostProcessing_WFX_PostProcessingBehaviour.set_isColorGradingEndable), true);
		LuaObject.addMember(l, "isVignetteEndable", new LuaCSFunction(Lua_UnityEngine_WFX_PostProcessing_WFX_PostProcessingBehaviour.get_isVignetteEndable), new LuaCSFunction(Lua_UnityEngine_WFX_PostProcessing_WFX_PostProcessingBehaviour.set_isVignetteEndable), true);
		LuaObject.addMember(l, "customWidth", new LuaCSFunction(Lua_UnityEngine_WFX_PostProcessing_WFX_PostProcessingBehaviour.get_customWidth), new LuaCSFunction(Lua_UnityEngine_WFX_PostProcessing_WFX_PostProcessingBehaviour.set_customWidth), true);
		LuaObject.addMember(l, "customHeight", new LuaCSFunction(Lua_UnityEngine_WFX_PostProcessing_WFX_PostProcessingBehaviour.get_customHeight), new LuaCSFunction(Lua_UnityEngine_WFX_PostProcessing_WFX_PostProcessingBehaviour.set_customHeight), true);
		// A null getter makes OnRenderTextureChange assignable but not readable from Lua.
		LuaObject.addMember(l, "OnRenderTextureChange", null, new LuaCSFunction(Lua_UnityEngine_WFX_PostProcessing_WFX_PostProcessingBehaviour.set_OnRenderTextureChange), true);
		LuaObject.addMember(l, "destRenderTextrue", new LuaCSFunction(Lua_UnityEngine_WFX_PostProcessing_WFX_PostProcessingBehaviour.get_destRenderTextrue), null, true);
		LuaObject.addMember(l, "matRender", new LuaCSFunction(Lua_UnityEngine_WFX_PostProcessing_WFX_PostProcessingBehaviour.get_matRender), null, true);
		LuaObject.addMember(l, "matAdditive", new LuaCSFunction(Lua_UnityEngine_WFX_PostProcessing_WFX_PostProcessingBehaviour.get_matAdditive), null, true);
		// With a null constructor Lua cannot create this behaviour. MonoBehaviour is given as the
		// parent type, so lookups fall through to its members.
		LuaObject.createTypeMetatable(l, null, typeof(WFX_PostProcessingBehaviour), typeof(MonoBehaviour));
	}
}
