using System;
using System.Net;
using System.Collections.Generic;

namespace DraveLia
{
    /// <summary>
    /// Supports Azure Blob access for creting containers and inserting blobs.
    /// The current version does not support edits or deletes in order to keep it trivial
    /// for the purposes at hand.
    /// </summary>
    public class AzureBlobStorage : AzureStorage
    {

        /// <summary>
        /// Cloud host server
        /// </summary>
        private const string cloudBlobHost = "blob.core.windows.net";

        /// <summary>
        /// Type 1 contructor, specifying account information, host information defaults to cloud
        /// </summary>
        /// <param name="accountName">Azure account name</param>
        /// <param name="base64SecretKey">Seceret key for account</param>
        public AzureBlobStorage(string accountName, string base64SecretKey)
            : base(cloudBlobHost, accountName, base64SecretKey)
        {
        }


        /// <summary>
        /// Type 2 contructor to use with local test servers.
        /// </summary>
        /// <param name="host">i.e. 127.0.0.1:10001</param>
        /// <param name="accountName">Azure account name</param>
        /// <param name="base64SecretKey">Seceret key for account</param>
        public AzureBlobStorage(string host, string accountName, string base64SecretKey)
            : base(host, accountName, base64SecretKey)
        {
        }


        /// <summary>
        /// Creates a blob container for storing binary blobs.
        /// </summary>
        /// <param name="containerName">Name of the container to access. (container)</param>
        /// <param name="publicAccess">Signifies if blobs contained within are retrievable without authentication</param>
        /// <returns>True on success</returns>
        public bool CreateContainer(string containerName, bool publicAccess)
        {
            // Keys become request headers. Any key starting with "x-ms-" is also part of the
            // signature, so such headers must go in through this dictionary rather than be added
            // after signing.
            Dictionary<string, string> containerProperties = new Dictionary<string, string>();
            if (publicAccess)
            {
                // Sent as the header "x-ms-prop-publicaccess: true". When public access is off,
                // the header is left out entirely rather than sent as "false".
                containerProperties[HeaderPrefixProperties + "publicaccess"] = "true";
            }

            HttpWebResponse webResponse = this.DoStorageRequest(containerName, "PUT", containerProperties, null, null);

            bool success = false;
            if (webResponse != null)
            {
                // Only 201 Created counts as success. Any other status that reaches here gives
                // false.
                if (webResponse.StatusCode == HttpStatusCode.Created)
                {
                    success = true;
                }

                // Closed whether or not the status was accepted, so the connection is released on
                // both outcomes.
                webResponse.Close();
            }

            return success;
        }



        /// <summary>
        /// Inserts a blob into a container
        /// </summary>
        /// <param name="containername">Name of the container to insert to</param>
        /// <param name="blobName">Name of the blob to identify it.</param>
        /// <param name="data">Data to place in the blob. (max 64kb)</param>
        /// <param name="contentType">The MIME type of the data.  Use text/plain for most</param>
        /// <returns>True on success</returns>
        public bool CreateBlob(string containername, string blobName, byte[] data, string contentType)
        {
            // The path is "container/blob" without escaping, so both names go into the URL and the
            // signed resource exactly as given. Null data sends an empty body with Content-Length
            // 0.
            HttpWebResponse webResponse = this.DoStorageRequest(containername + "/" + blobName, "PUT", null, data, contentType);


            bool success = false;
            if (webResponse != null)
            {
                if (webResponse.StatusCode == HttpStatusCode.Created)
                {
                    success = true;
                }

                webResponse.Close();
            }

            return success;
        }





    }



}
