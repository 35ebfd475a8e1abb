// Stand-in for the FormulaBase framework: ScreenCaptureRect.cs and TextureLoad.cs import the
// namespace (`using FormulaBase;`) but use none of its types. A namespace is only visible from
// another assembly when that assembly holds a type in it, so this one holds a single internal,
// empty class and nothing else.
namespace FormulaBase
{
    internal static class FormulaBaseNamespace
    {
    }
}
