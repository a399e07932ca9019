/*
 * String helpers. HashString runs the shared MD5 instance over the ASCII bytes of the input and
 * decodes the digest bytes back as ASCII text. BaseHash and BaseUnhash are a Base64 encode and
 * decode pair over Encoding.Default bytes, with no hashing involved.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace BoardKings.Game.Communication
{
    public static class HashingUtils
    {
        public static readonly MD5 Hasher = MD5.Create();

        public static string HashString( string source )
        {
            return Encoding.ASCII.GetString( Hasher.ComputeHash( Encoding.ASCII.GetBytes( source ) ) );
        }

        public static string BaseHash( string source )
        {
            byte[] bytes = Encoding.Default.GetBytes( source );
            string hash = Convert.ToBase64String( bytes );
            return hash;
        }

        public static string BaseUnhash( string source )
        {
            byte[] bytes = Convert.FromBase64String( source );
            string unhashed = Encoding.Default.GetString( bytes );
            return unhashed;
        }
    }
}
