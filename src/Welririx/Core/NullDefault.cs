namespace Welririx.Core
{
    /// <summary>
    /// The values that stand for "not set".
    /// </summary>
    public static class NullDefault
    {
        public const string StringDefault = "";
        public const int IntDefault = 0;
        public const bool BoolDefault = false;
    }
}
