using System;
using System.Text;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Globalization;
using System.Collections.Generic;

namespace DraveLia
{
    /// <summary>
    /// Abstract Azure storage class.  Abstracts the signing and web requests
    /// </summary>
    public class AzureStorage
    {

        // Definition MS REST HTTP headers.
        protected const string HeaderPrefixMS = "x-ms-";
        /// <summary>
        /// These prefixes start with "x-ms-", so headers built from them are always covered by the
        /// signature.
        /// </summary>
        protected const string HeaderPrefixProperties = "x-ms-prop-";
        protected const string HeaderPrefixMetadata = "x-ms-meta-";
        protected const string HeaderDate = "x-ms-date";

        protected const string CarriageReturnLinefeed = "\r\n";



        /// <summary>
        /// Gets or sets the name of the storage account this request is associated with.
        /// </summary>
        /// <value>The name of the storage account.</value>
        private string AccountName { get; set; }

        /// <summary>
        /// Gets or sets the storage key this request is associated with.
        /// </summary>
        /// <value>The storage key.</value>
        private byte[] SecretKey { get; set; }


        /// <summary>
        /// Gets or sets the host.  Generally the "host_base" value of the cloud storage
        /// </summary>
        /// <value>The host.</value>
        private string Host { get; set; }


        /// <summary>
        /// Base constructor.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="accountName">Name of the account.</param>
        /// <param name="base64SecretKey">The base64 secret key.</param>
        public AzureStorage(string host,  string accountName, string base64SecretKey)
        {
            this.AccountName = accountName;
            // Decoded once, and every request is signed with these bytes. A key that is not valid
            // Base64 throws FormatException here, at construction.
            this.SecretKey = Convert.FromBase64String(base64SecretKey);
            this.Host = host;
        }


        /// <summary>
        /// Sets up a generic storage web request, and makes the call.
        /// </summary>
        /// <param name="resourcePath">The resource path.</param>
        /// <param name="httpMethod">The HTTP method.  PUT, GET, POST, DELETE</param>
        /// <param name="metadataHeaders">The metadata headers.</param>
        /// <param name="data">The data.</param>
        /// <param name="contentType">Type of the content.</param>
        /// <returns>The HTTP response</returns>
        protected HttpWebResponse DoStorageRequest(string resourcePath, string httpMethod, Dictionary<string, string> metadataHeaders, byte[] data, string contentType)
        {

            string requestUrl = "http://";
            if (!this.Host.StartsWith("127.0.0.1"))
            {
                requestUrl = "https://" + AccountName + "." + Host + "/" + resourcePath;
            }
            else
            {
                requestUrl += Host + "/" + AccountName + "/" + resourcePath;
            }

            HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(requestUrl);

            httpRequest.Method = httpMethod;
            // Set even when there is no body: 0 for null data.
            httpRequest.ContentLength = (data == null ? 0 : data.Length);
            httpRequest.ContentType = contentType;
            // Taken at send time in UTC with the "R" pattern and invariant culture. This header is
            // part of the signature.
            httpRequest.Headers.Add(AzureStorage.HeaderDate, DateTime.UtcNow.ToString("R", CultureInfo.InvariantCulture));

            if (metadataHeaders != null)
            {
                foreach (string key in metadataHeaders.Keys)
                {
                    httpRequest.Headers.Add(key, metadataHeaders[key]);
                }
            }


            {

                // Signing must come after every header is added and before the body is written. A
                // header added after this line is not covered by the signature.
                string sharedSignature = this.SignRequest(httpRequest);

                httpRequest.Headers.Add("Authorization", "SharedKey " + this.AccountName + ":" + sharedSignature);

                //Write the body out.
                if (data != null)
                {
                    Stream bodyStream = httpRequest.GetRequestStream();
                    bodyStream.Write(data, 0, data.Length);
                    bodyStream.Close();
                }


                // GetResponse throws WebException for non-success statuses, so those reach the
                // caller as exceptions rather than as a response object.
                return (HttpWebResponse)httpRequest.GetResponse();
            }


        }



        /// <summary>
        /// Signs a request using a generaic signaature
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        private string SignRequest(HttpWebRequest request)
        {
            // String to sign: method, empty line, content type, empty line, sorted "x-ms-"
            // headers, then "/account/path". Order and newlines must match what the storage
            // service rebuilds, or authentication fails.
            StringBuilder sb = new StringBuilder();

            //Method always goes first and is mandatory
            sb.Append(request.Method + "\n");

            //Not used by storage
            sb.Append("\n");

            //Always specified since this is always POST even
            //though the content type may be empty
            sb.Append(request.ContentType + "\n");

            //Not used by storage
            sb.Append("\n");
            
            //Add MS headers to known list
            List<string> headerList = new List<string>();

            foreach (string header in request.Headers.Keys)
            {
                // Names are lowercased both for the prefix test and for the canonical form.
                // WebHeaderCollection lookups ignore case, so the value is still found below.
                if (header.ToLower().StartsWith(HeaderPrefixMS, StringComparison.Ordinal))
                {
                    headerList.Add(header.ToLower());
                }
            }

            //Add these back in in alphabetical order
            headerList.Sort();

            foreach (string header in headerList)
            {
                // Each header becomes one line of the form "name:value\n", e.g.
                // "x-ms-date:<value>\n".
                sb.Append(header + ":" + request.Headers[header] + "\n");
            }

            //Add the canonicalized resource name. (Path part of the URI)
            sb.Append("/" + this.AccountName + request.RequestUri.AbsolutePath);


            //Encode teh string into bytes
            byte[] toHash = System.Text.Encoding.UTF8.GetBytes(sb.ToString());

            //Calculate he hash using the stoage key
            byte[] hash = HMAC_SHA256.ComputeHash(toHash, SecretKey);

            //return the base64 encoded hash
            return Convert.ToBase64String(hash);
        }
    }







}
