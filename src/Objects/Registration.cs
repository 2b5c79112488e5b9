using System;
using System.Data; 
using System.Security.Cryptography;
using System.Text;
using BrireRen.Database;

namespace BrireRen.Objects
{
    [DBTable("Registration")]
    public class Registration : DBRow
    {
        [DBField("Name")]
        public string Name;
        [DBField("Email")]
        public string Email;
        [DBField("Key")]
        public string Key; 
        [DBField("Date")]
        public DateTime Date; 
        
        #region Def
        public override string ToString() 
        { 
            return this.Name;
        }
        
        
        //The input is the email followed by the registration date eg 2008-09-23
        //function returns the MD5 hash as upper case hexadecimal
        public string GetMd5Sum(string str)
        {
            // UTF-16 encoding gives two bytes per char, so a buffer of Length * 2 bytes holds the
            // input exactly.
            Encoder encoder = Encoding.Unicode.GetEncoder();
            //convert our string into a byte array
            byte[] unicodeText = new byte[str.Length * 2];
            encoder.GetBytes(str.ToCharArray(), 0, str.Length, unicodeText, 0, true);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] result = md5.ComputeHash(unicodeText);
            //Now we need to convert our byte[] into string
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < result.Length; i++)
            {
                //convert bytes to hexadecimal, specified by "X".
                //2 specifies that we want to pad out to at least 2 characters wide.
                sb.Append(result[i].ToString("X2"));
            }
            // "X2" is already upper case, so ToUpper leaves the result unchanged.
            return sb.ToString().ToUpper();
        }

        public bool Validate()
        {
            // The key is the first 16 hex chars of the hash of email plus date; the time of day is
            // ignored. Whitespace around Key is trimmed, case is ignored, and a null Key fails.
            string input         = this.Email + this.Date.ToString("yyyy-MM-dd");
            string myRegCode     = GetMd5Sum(input).Substring(0,16);
            return this.Key != null
                && string.Equals(myRegCode, this.Key.Trim(), StringComparison.OrdinalIgnoreCase); 
        } 
        #endregion 
    }
} 
