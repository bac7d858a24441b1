/*
 * Computes a base64 SHA-256 pin over a certificate's SubjectPublicKeyInfo by walking its DER
 * encoding with a minimal reader. ComputeBase64 descends from Certificate to TBSCertificate, skips
 * the fields before SubjectPublicKeyInfo, and hashes that element's exact bytes. DerReader moves
 * an Offset through one bounded container. Each DerValue it returns records ranges into the
 * original array. Malformed input throws FormatException, which is traced and rethrown.
 */
using System;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace GarviNix.Connect
{
    internal static class SpkiHash
    {
        public static string ComputeBase64(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, GarviNix.Utility.Util objutil)
        {
            try
            {
                var cert = certificate.RawData;
                var cert_reader = new DerReader(cert, 0, cert.Length);
                var cert_seq = cert_reader.Read();
                // The outer SEQUENCE must consume all of RawData, so any trailing bytes are
                // rejected as invalid.
                if (cert_seq.Tag != 0x30 || cert_reader.Offset != cert.Length)
                {
                    throw new FormatException("Invalid certificate DER");
                }

                var cert_body = new DerReader(cert, cert_seq.BodyStart, cert_seq.BodyEnd);
                var tbs_seq = cert_body.Read();
                if (tbs_seq.Tag != 0x30)
                {
                    throw new FormatException("Missing TBSCertificate");
                }

                var tbs = new DerReader(cert, tbs_seq.BodyStart, tbs_seq.BodyEnd);
                // The explicit [0] tag (0xA0) marks the optional version field found in v2 and v3
                // certificates; v1 certificates omit it, so it is skipped only when present.
                if (tbs.Offset < tbs_seq.BodyEnd && cert[tbs.Offset] == 0xA0)
                {
                    tbs.Read();
                }
                // These are the serial number INTEGER, followed by the signature algorithm,
                // issuer, validity and subject SEQUENCEs, which precede subjectPublicKeyInfo in
                // TBSCertificate.
                byte[] v1_fields = { 0x02, 0x30, 0x30, 0x30, 0x30 };
                foreach (var expected_tag in v1_fields)
                {
                    if (tbs.Read().Tag != expected_tag)
                    {
                        throw new FormatException("Unexpected TBSCertificate field");
                    }
                }

                var spki = tbs.Read();
                if (spki.Tag != 0x30)
                {
                    throw new FormatException("Missing SubjectPublicKeyInfo");
                }

                // The whole range is used rather than the body, so the hash covers the SPKI tag
                // and length bytes as well as its contents.
                int spki_length = spki.WholeEnd - spki.WholeStart;
                var spki_der = new byte[spki_length];
                Buffer.BlockCopy(cert, spki.WholeStart, spki_der, 0, spki_length);
                using (var sha = SHA256.Create())
                {
                    return Convert.ToBase64String(sha.ComputeHash(spki_der));
                }
            }
            catch (Exception ex)
            {
                objutil.Write_Trace("SpkiHash.ComputeBase64: Error computing SPKI hash: " + ex.Message);
                throw;
            }
        }

        private struct DerReader
        {
            private readonly byte[] _bytes;
            private readonly int _end;
            public int Offset;

            public DerReader(byte[] bytes, int offset, int end)
            {
                _bytes = bytes;
                Offset = offset;
                _end = end;
            }

            /// <summary>
            /// Reads one tag-length-value element and advances Offset past it; each tag is taken as
            /// a single byte.
            /// </summary>
            public DerValue Read()
            {
                int start = Offset;
                if (Offset + 2 > _end)
                {
                    throw new FormatException("Truncated DER");
                }

                byte tag = _bytes[Offset++];
                int first = _bytes[Offset++];
                int length = first;
                // In long form, the low seven bits give the number of big-endian length bytes that
                // follow; for example, 0x82 0x01 0x2C means two bytes and a length of 300.
                if ((first & 0x80) != 0)
                {
                    int length_bytes = first & 0x7f;
                    if (length_bytes == 0 || length_bytes > 4 || Offset + length_bytes > _end)
                    {
                        throw new FormatException("Invalid DER length");
                    }

                    length = 0;
                    for (int i = 0; i < length_bytes; i++)
                    {
                        length = (length << 8) | _bytes[Offset++];
                    }
                }

                // The body must end within this reader's bound, so a nested reader never reads
                // past its parent container.
                if (length > _end - Offset)
                {
                    throw new FormatException("DER length exceeds container");
                }

                int body_start = Offset;
                Offset += length;
                return new DerValue
                {
                    Tag = tag,
                    WholeStart = start,
                    WholeEnd = Offset,
                    BodyStart = body_start,
                    BodyEnd = Offset,
                };
            }
        }

        private struct DerValue
        {
            public byte Tag;
            public int WholeStart;
            public int WholeEnd;
            public int BodyStart;
            public int BodyEnd;
        }
    }
}
