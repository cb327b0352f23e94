/// <summary>
/// Binds a DynamicBone component to Lua scripts through SLua. Each static function here is callable
/// from Lua: it takes the component from stack slot 1, reads or writes one method or field, and
/// reports the outcome on the Lua stack. On success every function first pushes true, then any
/// value it read, and returns how many values it pushed, so getters return 2 and setters return 1.
/// Any exception is caught and passed to SLua.LuaObject.error, and that call's return becomes the
/// function's result. Scripts can use none of these until reg has run against the Lua state,
/// building the DynamicBone type table, adding the two weight methods and every property accessor
/// pair, then creating the metatable.
/// </summary>
public class Lua_DynamicBone : SLua.LuaObject {
/// <summary>
/// SetWeight takes the component in slot 1 and a number in slot 2, forwards the number to
/// DynamicBone.SetWeight, and gives Lua one result. Example: a script passing 0.5 sets a1 to 0.5,
/// calls self.SetWeight(0.5), pushes true and returns 1.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int SetWeight(System.IntPtr l) {
    try {
        // The cast throws InvalidCastException if slot 1 holds an object that is not a
        // DynamicBone. A null there casts fine, but then the call below throws
        // NullReferenceException. Both end in the catch block.
        DynamicBone self = (DynamicBone)SLua.LuaObject.checkSelf(l);
        System.Single a1; 
        // The argument is read from slot 2 because slot 1 holds the receiver. The same slot layout
        // is used by every setter in this class.
        SLua.LuaObject.checkType(l,2,out a1);
        self.SetWeight(a1);
        // Only the success flag is pushed, so returning 1 tells Lua that exactly one value is on
        // the stack for it.
        SLua.LuaObject.pushValue(l,true);
        return 1;
    }
    catch(System.Exception e) {
        // Every exception from the steps above ends here, including a bad cast, a null receiver or
        // a failure inside SetWeight. The value SLua.LuaObject.error returns is handed back to Lua
        // as this function's result.
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// GetWeight returns two values to Lua: true, then the float from self.GetWeight(). Example: with a
/// weight of 0.75 the script receives true and 0.75, and the function returns 2.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int GetWeight(System.IntPtr l) {
    try {
        DynamicBone self = (DynamicBone)SLua.LuaObject.checkSelf(l);
        // The weight is read before anything is pushed. If GetWeight throws, this function has
        // left no success flag on the stack when error runs.
        System.Single ret = self.GetWeight();
        // The flag goes below the value, so a script reads the status first and the weight second.
        // Every getter here uses this order.
        SLua.LuaObject.pushValue(l,true);
        SLua.LuaObject.pushValue(l,ret);
        return 2;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// get_m_Root is the first of the field getters. Each get_ function after it has the same shape:
/// read the receiver, push true, push the field, return 2.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int get_m_Root(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        SLua.LuaObject.pushValue(l,true);
        // The field is read at the moment of the call, so the script gets whatever Transform the
        // component holds right now, not a value captured at registration.
        SLua.LuaObject.pushValue(l,self.m_Root);
        return 2;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// set_m_Root is the first of the field setters. Each set_ function reads the receiver from slot 1
/// and the new value from slot 2, assigns the field with no range or null check, pushes true and
/// returns 1.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int set_m_Root(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        UnityEngine.Transform v;
        SLua.LuaObject.checkType(l,2,out v);
        // The assignment comes after both reads. If either read throws, the field keeps its
        // previous value.
        self.m_Root=v;
        SLua.LuaObject.pushValue(l,true);
        return 1;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// The m_UpdateRate getter pushes the float field as a Lua number after the success flag.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int get_m_UpdateRate(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        SLua.LuaObject.pushValue(l,true);
        SLua.LuaObject.pushValue(l,self.m_UpdateRate);
        return 2;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// set_m_UpdateRate stores whatever float the script passes. Nothing here clamps it, so 0 or a
/// negative number reaches the component unchanged.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int set_m_UpdateRate(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        System.Single v;
        SLua.LuaObject.checkType(l,2,out v);
        self.m_UpdateRate=v;
        SLua.LuaObject.pushValue(l,true);
        return 1;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// The m_Damping getter follows the float pattern: true, then the field value, two results.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int get_m_Damping(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        SLua.LuaObject.pushValue(l,true);
        SLua.LuaObject.pushValue(l,self.m_Damping);
        return 2;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// set_m_Damping assigns the float straight to the field; any limits on damping would have to be
/// enforced inside DynamicBone itself.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int set_m_Damping(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        System.Single v;
        SLua.LuaObject.checkType(l,2,out v);
        self.m_Damping=v;
        SLua.LuaObject.pushValue(l,true);
        return 1;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// get_m_DampingDistrib pushes the AnimationCurve held in the field. The Distrib members come in
/// pairs with a plain float member, and each pair is bound through its own getter and setter.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int get_m_DampingDistrib(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        SLua.LuaObject.pushValue(l,true);
        SLua.LuaObject.pushValue(l,self.m_DampingDistrib);
        return 2;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// set_m_DampingDistrib replaces the field with the curve read from slot 2; the existing curve is
/// not edited. No null check is made, so a missing curve is stored as read.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int set_m_DampingDistrib(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        UnityEngine.AnimationCurve v;
        SLua.LuaObject.checkType(l,2,out v);
        self.m_DampingDistrib=v;
        SLua.LuaObject.pushValue(l,true);
        return 1;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// The m_Elasticity getter returns true and the current float, like the other numeric getters.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int get_m_Elasticity(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        SLua.LuaObject.pushValue(l,true);
        SLua.LuaObject.pushValue(l,self.m_Elasticity);
        return 2;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// set_m_Elasticity writes the float without validation. Example: a script passing 2 stores 2.0
/// even if the component expects a smaller range.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int set_m_Elasticity(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        System.Single v;
        SLua.LuaObject.checkType(l,2,out v);
        self.m_Elasticity=v;
        SLua.LuaObject.pushValue(l,true);
        return 1;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// get_m_ElasticityDistrib pushes the curve field paired with m_Elasticity.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int get_m_ElasticityDistrib(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        SLua.LuaObject.pushValue(l,true);
        SLua.LuaObject.pushValue(l,self.m_ElasticityDistrib);
        return 2;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// set_m_ElasticityDistrib swaps in the AnimationCurve from slot 2 as a whole object.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int set_m_ElasticityDistrib(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        UnityEngine.AnimationCurve v;
        SLua.LuaObject.checkType(l,2,out v);
        self.m_ElasticityDistrib=v;
        SLua.LuaObject.pushValue(l,true);
        return 1;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// The m_Stiffness getter pushes the float field after the success flag.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int get_m_Stiffness(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        SLua.LuaObject.pushValue(l,true);
        SLua.LuaObject.pushValue(l,self.m_Stiffness);
        return 2;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// set_m_Stiffness assigns the float directly; the receiver and the value are both read before the
/// write.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int set_m_Stiffness(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        System.Single v;
        SLua.LuaObject.checkType(l,2,out v);
        self.m_Stiffness=v;
        SLua.LuaObject.pushValue(l,true);
        return 1;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// get_m_StiffnessDistrib returns the curve that pairs with m_Stiffness.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int get_m_StiffnessDistrib(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        SLua.LuaObject.pushValue(l,true);
        SLua.LuaObject.pushValue(l,self.m_StiffnessDistrib);
        return 2;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// set_m_StiffnessDistrib replaces the stored curve with the one the script passes.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int set_m_StiffnessDistrib(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        UnityEngine.AnimationCurve v;
        SLua.LuaObject.checkType(l,2,out v);
        self.m_StiffnessDistrib=v;
        SLua.LuaObject.pushValue(l,true);
        return 1;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// The m_Inert getter returns true and the float field.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int get_m_Inert(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        SLua.LuaObject.pushValue(l,true);
        SLua.LuaObject.pushValue(l,self.m_Inert);
        return 2;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// set_m_Inert stores the float as given, with no clamping in this binding.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int set_m_Inert(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        System.Single v;
        SLua.LuaObject.checkType(l,2,out v);
        self.m_Inert=v;
        SLua.LuaObject.pushValue(l,true);
        return 1;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// get_m_InertDistrib pushes the curve that pairs with m_Inert.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int get_m_InertDistrib(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        SLua.LuaObject.pushValue(l,true);
        SLua.LuaObject.pushValue(l,self.m_InertDistrib);
        return 2;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// set_m_InertDistrib assigns the AnimationCurve read from slot 2.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int set_m_InertDistrib(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        UnityEngine.AnimationCurve v;
        SLua.LuaObject.checkType(l,2,out v);
        self.m_InertDistrib=v;
        SLua.LuaObject.pushValue(l,true);
        return 1;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// The m_Radius getter follows the numeric pattern and returns two values.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int get_m_Radius(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        SLua.LuaObject.pushValue(l,true);
        SLua.LuaObject.pushValue(l,self.m_Radius);
        return 2;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// set_m_Radius writes any float, including zero or a negative number, straight into the field.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int set_m_Radius(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        System.Single v;
        SLua.LuaObject.checkType(l,2,out v);
        self.m_Radius=v;
        SLua.LuaObject.pushValue(l,true);
        return 1;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// get_m_RadiusDistrib pushes the curve that pairs with m_Radius.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int get_m_RadiusDistrib(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        SLua.LuaObject.pushValue(l,true);
        SLua.LuaObject.pushValue(l,self.m_RadiusDistrib);
        return 2;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// set_m_RadiusDistrib replaces the radius curve in a single assignment.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int set_m_RadiusDistrib(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        UnityEngine.AnimationCurve v;
        SLua.LuaObject.checkType(l,2,out v);
        self.m_RadiusDistrib=v;
        SLua.LuaObject.pushValue(l,true);
        return 1;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// The m_EndLength getter pushes the float field.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int get_m_EndLength(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        SLua.LuaObject.pushValue(l,true);
        SLua.LuaObject.pushValue(l,self.m_EndLength);
        return 2;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// set_m_EndLength assigns the float without a range check.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int set_m_EndLength(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        System.Single v;
        SLua.LuaObject.checkType(l,2,out v);
        self.m_EndLength=v;
        SLua.LuaObject.pushValue(l,true);
        return 1;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// get_m_EndOffset pushes a Vector3, so the script receives all three components as one value after
/// the flag.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int get_m_EndOffset(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        SLua.LuaObject.pushValue(l,true);
        SLua.LuaObject.pushValue(l,self.m_EndOffset);
        return 2;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// set_m_EndOffset reads a Vector3 from slot 2. Vector3 is a struct, so the field gets its own copy
/// of the x, y and z values, and later changes to the local v would not reach it.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int set_m_EndOffset(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        UnityEngine.Vector3 v;
        SLua.LuaObject.checkType(l,2,out v);
        self.m_EndOffset=v;
        SLua.LuaObject.pushValue(l,true);
        return 1;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// The m_Gravity getter pushes the Vector3 field after true.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int get_m_Gravity(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        SLua.LuaObject.pushValue(l,true);
        SLua.LuaObject.pushValue(l,self.m_Gravity);
        return 2;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// set_m_Gravity copies the Vector3 from slot 2 into the field; each component is stored as passed.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int set_m_Gravity(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        UnityEngine.Vector3 v;
        SLua.LuaObject.checkType(l,2,out v);
        self.m_Gravity=v;
        SLua.LuaObject.pushValue(l,true);
        return 1;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// The m_Force getter follows the same Vector3 pattern as m_Gravity.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int get_m_Force(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        SLua.LuaObject.pushValue(l,true);
        SLua.LuaObject.pushValue(l,self.m_Force);
        return 2;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// set_m_Force replaces the whole Vector3; a single axis cannot be set through this call.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int set_m_Force(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        UnityEngine.Vector3 v;
        SLua.LuaObject.checkType(l,2,out v);
        self.m_Force=v;
        SLua.LuaObject.pushValue(l,true);
        return 1;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// get_m_Colliders pushes the List&lt;DynamicBoneCollider&gt; held by the component after the
/// success flag.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int get_m_Colliders(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        SLua.LuaObject.pushValue(l,true);
        SLua.LuaObject.pushValue(l,self.m_Colliders);
        return 2;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// set_m_Colliders needs the slot 2 value to convert to a List&lt;DynamicBoneCollider&gt;. The list
/// that checkType yields becomes the field, replacing the old list rather than adding to it.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int set_m_Colliders(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        System.Collections.Generic.List<DynamicBoneCollider> v;
        SLua.LuaObject.checkType(l,2,out v);
        self.m_Colliders=v;
        SLua.LuaObject.pushValue(l,true);
        return 1;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// get_m_Exclusions pushes the List&lt;Transform&gt; field.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int get_m_Exclusions(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        SLua.LuaObject.pushValue(l,true);
        SLua.LuaObject.pushValue(l,self.m_Exclusions);
        return 2;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// set_m_Exclusions stores the converted List&lt;Transform&gt; in place of the existing list.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int set_m_Exclusions(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        System.Collections.Generic.List<UnityEngine.Transform> v;
        SLua.LuaObject.checkType(l,2,out v);
        self.m_Exclusions=v;
        SLua.LuaObject.pushValue(l,true);
        return 1;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// get_m_FreezeAxis differs from the other getters: it casts the enum to int and uses pushEnum, so
/// Lua receives the member's numeric value rather than an object.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int get_m_FreezeAxis(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        SLua.LuaObject.pushValue(l,true);
        SLua.LuaObject.pushEnum(l, (int)self.m_FreezeAxis);
        return 2;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// set_m_FreezeAxis reads slot 2 with checkEnum instead of checkType, producing a
/// DynamicBone.FreezeAxis that is then assigned. This mirrors the integer form used by the getter.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int set_m_FreezeAxis(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        DynamicBone.FreezeAxis v;
        SLua.LuaObject.checkEnum(l,2,out v);
        self.m_FreezeAxis=v;
        SLua.LuaObject.pushValue(l,true);
        return 1;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// The m_DistantDisable getter pushes the bool field, so a script sees two booleans: the success
/// flag and the value.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int get_m_DistantDisable(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        SLua.LuaObject.pushValue(l,true);
        SLua.LuaObject.pushValue(l,self.m_DistantDisable);
        return 2;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// set_m_DistantDisable reads a Boolean from slot 2 and assigns it.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int set_m_DistantDisable(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        System.Boolean v;
        SLua.LuaObject.checkType(l,2,out v);
        self.m_DistantDisable=v;
        SLua.LuaObject.pushValue(l,true);
        return 1;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// get_m_ReferenceObject pushes the Transform field, which may be null.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int get_m_ReferenceObject(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        SLua.LuaObject.pushValue(l,true);
        SLua.LuaObject.pushValue(l,self.m_ReferenceObject);
        return 2;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// set_m_ReferenceObject assigns the Transform from slot 2 without a null check.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int set_m_ReferenceObject(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        UnityEngine.Transform v;
        SLua.LuaObject.checkType(l,2,out v);
        self.m_ReferenceObject=v;
        SLua.LuaObject.pushValue(l,true);
        return 1;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// The m_DistanceToObject getter pushes the float field.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int get_m_DistanceToObject(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        SLua.LuaObject.pushValue(l,true);
        SLua.LuaObject.pushValue(l,self.m_DistanceToObject);
        return 2;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// set_m_DistanceToObject stores the float as passed, with no range check.
/// </summary>
[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
public static int set_m_DistanceToObject(System.IntPtr l) {
    try {
        DynamicBone self=(DynamicBone)SLua.LuaObject.checkSelf(l);
        System.Single v;
        SLua.LuaObject.checkType(l,2,out v);
        self.m_DistanceToObject=v;
        SLua.LuaObject.pushValue(l,true);
        return 1;
    }
    catch(System.Exception e) {
        return SLua.LuaObject.error(l,e);
    }
}
/// <summary>
/// reg has to be called once per Lua state before scripts use DynamicBone. The order inside it
/// matters: open the type table, add the members, then create the metatable.
/// </summary>
static public void reg(System.IntPtr l) {
    // getTypeTable prepares the table named DynamicBone. The addMember calls that follow take only
    // l, so they work on what this call set up and must stay between it and createTypeMetatable.
    SLua.LuaObject.getTypeTable(l,"DynamicBone");
    // The two methods are added by delegate alone, with no name string, unlike the properties
    // below.
    SLua.LuaObject.addMember(l,SetWeight);
    SLua.LuaObject.addMember(l,GetWeight);
    // Each property ties a Lua-visible name to its getter and setter. Scripts index by this
    // string, so renaming it breaks scripts that use the old name. Every property passes the same
    // trailing true.
    SLua.LuaObject.addMember(l,"m_Root",get_m_Root,set_m_Root,true);
    SLua.LuaObject.addMember(l,"m_UpdateRate",get_m_UpdateRate,set_m_UpdateRate,true);
    SLua.LuaObject.addMember(l,"m_Damping",get_m_Damping,set_m_Damping,true);
    SLua.LuaObject.addMember(l,"m_DampingDistrib",get_m_DampingDistrib,set_m_DampingDistrib,true);
    SLua.LuaObject.addMember(l,"m_Elasticity",get_m_Elasticity,set_m_Elasticity,true);
    SLua.LuaObject.addMember(l,"m_ElasticityDistrib",get_m_ElasticityDistrib,set_m_ElasticityDistrib,true);
    SLua.LuaObject.addMember(l,"m_Stiffness",get_m_Stiffness,set_m_Stiffness,true);
    SLua.LuaObject.addMember(l,"m_StiffnessDistrib",get_m_StiffnessDistrib,set_m_StiffnessDistrib,true);
    SLua.LuaObject.addMember(l,"m_Inert",get_m_Inert,set_m_Inert,true);
    SLua.LuaObject.addMember(l,"m_InertDistrib",get_m_InertDistrib,set_m_InertDistrib,true);
    SLua.LuaObject.addMember(l,"m_Radius",get_m_Radius,set_m_Radius,true);
    SLua.LuaObject.addMember(l,"m_RadiusDistrib",get_m_RadiusDistrib,set_m_RadiusDistrib,true);
    SLua.LuaObject.addMember(l,"m_EndLength",get_m_EndLength,set_m_EndLength,true);
    SLua.LuaObject.addMember(l,"m_EndOffset",get_m_EndOffset,set_m_EndOffset,true);
    SLua.LuaObject.addMember(l,"m_Gravity",get_m_Gravity,set_m_Gravity,true);
    SLua.LuaObject.addMember(l,"m_Force",get_m_Force,set_m_Force,true);
    SLua.LuaObject.addMember(l,"m_Colliders",get_m_Colliders,set_m_Colliders,true);
    SLua.LuaObject.addMember(l,"m_Exclusions",get_m_Exclusions,set_m_Exclusions,true);
    SLua.LuaObject.addMember(l,"m_FreezeAxis",get_m_FreezeAxis,set_m_FreezeAxis,true);
    SLua.LuaObject.addMember(l,"m_DistantDisable",get_m_DistantDisable,set_m_DistantDisable,true);
    SLua.LuaObject.addMember(l,"m_ReferenceObject",get_m_ReferenceObject,set_m_ReferenceObject,true);
    SLua.LuaObject.addMember(l,"m_DistanceToObject",get_m_DistanceToObject,set_m_DistanceToObject,true);
    // This call runs last, after all members are in place. It passes null as its first function
    // argument, DynamicBone as the bound type, and MonoBehaviour as the parent type.
    SLua.LuaObject.createTypeMetatable(l,null, typeof(DynamicBone),typeof(UnityEngine.MonoBehaviour));
}
}
