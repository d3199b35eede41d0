using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace DraveLia
{
    /// <summary>
    /// Simple blocking HTTP GETs. Every call returns true on success and false on any failure
    /// (no connection, time-out, an HTTP error status, a body that is not what was asked for);
    /// none of them throws for a network failure. A URL without a scheme ("192.168.0.10/Settings/x")
    /// is taken as http://. <paramref name="local"/> is true for the unit on the local network:
    /// the system proxy is then bypassed.
    /// </summary>
    public static class Http
    {
        const int timeoutMs = 30000;

        static WebRequest Create(string url, bool local, ICredentials credentials = null)
        {
            if (url.IndexOf("://", StringComparison.Ordinal) < 0)
                url = "http://" + url;
            WebRequest request = WebRequest.Create(url);
            request.Timeout = timeoutMs;
            if (local)
                request.Proxy = null;
            if (credentials != null)
                request.Credentials = credentials;
            return request;
        }

        /// <summary>With head, only asks whether the resource is there (see Exists).</summary>
        static bool TryGet(string url, bool local, ICredentials credentials, out byte[] data, out int httpStatus, bool head = false)
        {
            data = null;
            httpStatus = 0;
            try
            {
                WebRequest request = Create(url, local, credentials);
                if (head && request is HttpWebRequest)
                    request.Method = "HEAD";
                else if (head && request is FtpWebRequest)
                    request.Method = WebRequestMethods.Ftp.GetFileSize;
                using (WebResponse response = request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                using (MemoryStream ms = new MemoryStream())
                {
                    HttpWebResponse httpResponse = response as HttpWebResponse;
                    if (httpResponse != null)
                        httpStatus = (int)httpResponse.StatusCode;
                    stream.CopyTo(ms);
                    data = ms.ToArray();
                }
                return true;
            }
            catch (WebException ex)
            {
                HttpWebResponse httpResponse = ex.Response as HttpWebResponse;
                if (httpResponse != null)
                    httpStatus = (int)httpResponse.StatusCode;
                if (ex.Response != null)
                    ex.Response.Close();
            }
            catch (IOException) { }
            catch (UriFormatException) { }
            catch (NotSupportedException) { }
            return false;
        }

        static string Text(byte[] data)
        {
            return new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd();
        }

        public static bool Get(string url, out byte[] data, bool local)
        {
            int httpStatus;
            return TryGet(url, local, null, out data, out httpStatus);
        }

        public static bool Get(string url, out string text, bool local = false)
        {
            int httpStatus;
            return Get(url, out text, out httpStatus, local);
        }

        /// <summary>httpStatus is the reply's HTTP status, or 0 if no reply came.</summary>
        public static bool Get(string url, out string text, out int httpStatus, bool local)
        {
            byte[] data;
            bool ok = TryGet(url, local, null, out data, out httpStatus);
            text = ok ? Text(data) : null;
            return ok;
        }

        /// <summary>Saves the body to localFile (created or overwritten); nothing is written on failure.</summary>
        public static bool Get(string url, string localFile, bool local = false)
        {
            return Get(url, null, localFile, local);
        }

        public static bool Get(string url, CredentialCache credentials, string localFile, bool local)
        {
            byte[] data;
            int httpStatus;
            if (!TryGet(url, local, credentials, out data, out httpStatus))
                return false;
            try
            {
                File.WriteAllBytes(localFile, data);
                return true;
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
            return false;
        }

        public static bool GetXml(string url, out XmlDocument document, bool local)
        {
            document = null;
            byte[] data;
            int httpStatus;
            if (!TryGet(url, local, null, out data, out httpStatus))
                return false;
            try
            {
                XmlDocument xml = new XmlDocument();
                using (MemoryStream ms = new MemoryStream(data))
                    xml.Load(ms);
                document = xml;
                return true;
            }
            catch (XmlException) { }
            return false;
        }

        /// <summary>True if the server has the resource (HTTP HEAD, or the file's size for FTP).</summary>
        public static bool Exists(string url, bool local)
        {
            byte[] data;
            int httpStatus;
            return TryGet(url, local, null, out data, out httpStatus, true);
        }

        /// <summary>
        /// The names of the entries of a directory listing page: the targets of its links
        /// (last path part, without parent and sorting links), or, for a plain-text listing, its
        /// non-empty lines.
        /// </summary>
        public static bool GetDirectory(string url, out string[] names, bool local)
        {
            names = null;
            string text;
            if (!Get(url, out text, local))
                return false;
            var list = new System.Collections.Generic.List<string>();
            MatchCollection links = Regex.Matches(text, "href\\s*=\\s*[\"']?([^\"' >]+)", RegexOptions.IgnoreCase);
            if (links.Count > 0)
            {
                foreach (Match link in links)
                {
                    string target = link.Groups[1].Value;
                    if (target.StartsWith("?") || target.StartsWith("../") || target == "/")
                        continue;
                    target = Uri.UnescapeDataString(target.TrimEnd('/'));
                    target = target.Substring(target.LastIndexOf('/') + 1);
                    if (target.Length > 0 && target != "." && target != ".." && !list.Contains(target))
                        list.Add(target);
                }
            }
            else
            {
                foreach (string line in text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    if (line.Trim().Length > 0)
                        list.Add(line.Trim());
            }
            names = list.ToArray();
            return true;
        }
    }
}
