namespace UnityEngine.Purchasing.Security
{
    /// <summary>
    /// Would carry the Google Play store key for the receipt check. The project holds no store
    /// keys, so Data() gives none and the check refuses every receipt.
    /// </summary>
    public class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
