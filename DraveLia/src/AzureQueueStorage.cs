using System;
using System.Text;
using System.Net;

namespace DraveLia
{
    /// <summary>
    /// Supports inserting messages into Azure queue storage.  Does not support edits or
    /// deletes.  Gets the job done as the communication is one way.
    /// </summary>
    public class AzureQueueStorage : AzureStorage
    {
        /// <summary>
        /// Cloud host server
        /// </summary>
        private const string cloudQueueHost = "queue.core.windows.net";


        /// <summary>
        /// Type 1 contructor, specifying account information, host information defaults to cloud
        /// </summary>
        /// <param name="accountName">Azure account name</param>
        /// <param name="base64SecretKey">Seceret key for account</param>
        public AzureQueueStorage(string accountName, string base64SecretKey)
            : base(cloudQueueHost, accountName, base64SecretKey)
        {
        }


        /// <summary>
        /// Type 2 contructor to use with local test servers.
        /// </summary>
        /// <param name="host">i.e. 127.0.0.1:10001</param>
        /// <param name="accountName">Azure account name</param>
        /// <param name="base64SecretKey">Seceret key for account</param>
        public AzureQueueStorage(string host, string accountName, string base64SecretKey)
            : base(host, accountName, base64SecretKey)
        {
        }




        /// <summary>
        /// Adds the message to the queue.
        /// </summary>
        /// <param name="queueName">Name of the queue.</param>
        /// <param name="data">The message to add.  Should have no URL unsafe charaters</param>
        /// <param name="length">Length of the queue message XML</param>
        /// <returns>true if successfull</returns>
        public bool AddMessage(string queueName, string data, out int length)
        {

            //Encode the message to Base64
            UTF8Encoding enc = new UTF8Encoding();
            // The UTF-8 bytes are Base64-encoded, so markup characters in the text cannot break
            // the XML element.
            byte[] bytes = enc.GetBytes(data);

            //Put the message in the appropriate XML
            string xmlMessage = "<QueueMessage>\n" +
                " <MessageText>" + Convert.ToBase64String(bytes) +
                "</MessageText>\n" +
                "</QueueMessage>";

            // check against max message length
            bool success = false;
            // Set before the size check, so the caller learns the size even when the message is
            // rejected.
            length = xmlMessage.Length;
            // The limit is on XML characters. The wrapper adds 59, leaving 8133 for Base64. Base64
            // comes in groups of 4, so at most 8132 characters, which is 2033 × 3 = 6099 UTF-8
            // bytes of message. Over the limit, no request is sent and false is returned.
            if (length <= 8192)
            {
                  //Encode the XML
                byte[] xmlBytes = enc.GetBytes(xmlMessage);


                // "text/plain" is both sent as the content type and included in the signature.
                HttpWebResponse webResponse = this.DoStorageRequest(queueName + "/messages", "POST", null, xmlBytes, "text/plain");


                if (webResponse != null)
                {
                    if (webResponse.StatusCode == HttpStatusCode.Created)
                    {
                        success = true;
                    }

                    webResponse.Close();
                }
            }

            return success;
        }



    }
}
