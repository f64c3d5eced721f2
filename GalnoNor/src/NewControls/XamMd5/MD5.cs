using System.Text;

namespace GalnoNor.NewControls.XamMd5
{
    /// <summary>
    /// MD5 of a text (its UTF-8 bytes) or of bytes; FingerPrint is the digest in lower-case hex.
    /// </summary>
    public class MD5
    {
        private byte[] data;

        public string Value
        {
            set { data = Encoding.UTF8.GetBytes(value); }
        }

        public byte[] ValueAsByte
        {
            set { data = value; }
        }

        public string FingerPrint
        {
            get
            {
                using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
                {
                    StringBuilder hex = new StringBuilder();
                    foreach (byte b in md5.ComputeHash(data))
                        hex.Append(b.ToString("x2"));
                    return hex.ToString();
                }
            }
        }
    }
}
