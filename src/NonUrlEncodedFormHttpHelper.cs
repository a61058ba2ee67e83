using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Http;
using System.IO;

namespace Core
{
    public class NonUrlEncodedFormHttpHelper
    {
        public static StreamContent GetNonUrlEncodedContent(IEnumerable<KeyValuePair<string, string>> formData)
        {
            var sb = new StringBuilder();
            // Each marker line is the header's boundary value with two extra leading dashes, so
            // changing either means changing both. With no fields, the body holds only this line.
            // Lines end in CRLF, as multipart requires on every platform.
            sb.Append("------SkillDrumMobileA0NWgz2aYOOJhe3W\r\n");
            foreach (var item in formData)
            {
                sb.Append("Content-Disposition: form-data; name=\"" + item.Key + "\"\r\n");
                sb.Append("\r\n");
                sb.Append(item.Value + "\r\n");
                sb.Append("------SkillDrumMobileA0NWgz2aYOOJhe3W\r\n");
            }
            // The last marker line gets two trailing dashes, which close the body.
            sb.Insert(sb.Length - 2, "--");


            var content = new StreamContent(GenerateStreamFromString(sb.ToString()));
            content.Headers.Add("Content-Type", "multipart/form-data; boundary=----SkillDrumMobileA0NWgz2aYOOJhe3W");

            return content;
        }

        //Used for POST request content
        private static Stream GenerateStreamFromString(string s)
        {
            // The writer is not disposed because that would also close the stream the returned
            // content reads.
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            // Rewinds so sending reads from the start.
            stream.Position = 0;
            return stream;
        }
    }
}
