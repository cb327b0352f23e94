using SLua;

/// <summary>
/// The game's formulas, worked out in Lua: init takes the main script's FormulaByString(formula,
/// values), which gives a formula's value.
/// </summary>
public class FormulaRule
{
    public static readonly FormulaRule instance = new FormulaRule();
    public LuaFunction formulaByString;

    public void init(LuaFunction fun)
    {
        formulaByString = fun;
    }
}
