namespace UnityEngine.Purchasing.Security
{
    /// <summary>
    /// Would carry Apple's root certificate for the receipt check. The project holds no store
    /// keys, so Data() gives none and the check refuses every receipt.
    /// </summary>
    public class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
