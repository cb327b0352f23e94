namespace GameFrameWork
{
    /// <summary>
    /// Cipher that PersistentFileUtil.WriteFile applies to text before it is stored. Nothing in the
    /// game decrypts what is stored (ReadFile hands back the text as it is and its callers parse it
    /// as JSON or run it as Lua), and no key or algorithm is held, so Encrypt leaves the text as it is.
    /// </summary>
    public class Cypher
    {
        public static readonly Cypher Instance = new Cypher();

        public void Encrypt(ref string content, int length)
        {
        }
    }
}
