// Stand-in for the Windows Azure SDK 1.x storage client (Microsoft.WindowsAzure.StorageClient.dll,
// namespaces Microsoft.WindowsAzure and Microsoft.WindowsAzure.StorageClient). That assembly is no
// longer served, and the newer storage packages no longer have these types. Only the members this
// project calls are here.
//
// Nothing goes over the network: each account is a local folder
//   <root>/<account name>/queues/<queue>/<one file per message>
//   <root>/<account name>/blobs/<container>/<blob name>
// where <root> is the environment variable AZURE_STORAGE_STANDIN_ROOT if set, else
// %LOCALAPPDATA%/AzureStorageStandIn. Queue and container names are checked as Azure checks them
// (3-63 characters: lower-case letters, digits, single hyphens); a bad name gives
// StorageClientException, as the service's "400 bad request" does.
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.WindowsAzure.StorageClient;

namespace Microsoft.WindowsAzure
{
    public class StorageCredentialsAccountAndKey
    {
        internal string AccountName;

        public StorageCredentialsAccountAndKey(string accountName, string key)
        {
            AccountName = accountName;
        }
    }

    public class CloudStorageAccount
    {
        internal string Folder;

        public CloudStorageAccount(StorageCredentialsAccountAndKey credentials, bool useHttps)
        {
            string root = Environment.GetEnvironmentVariable("AZURE_STORAGE_STANDIN_ROOT");
            if (string.IsNullOrEmpty(root))
                root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AzureStorageStandIn");
            Folder = Path.Combine(root, credentials.AccountName);
        }

        public CloudQueueClient CreateCloudQueueClient()
        {
            return new CloudQueueClient(Path.Combine(Folder, "queues"));
        }

        public CloudBlobClient CreateCloudBlobClient()
        {
            return new CloudBlobClient(Path.Combine(Folder, "blobs"));
        }
    }
}

namespace Microsoft.WindowsAzure.StorageClient
{
    public class StorageClientException : Exception
    {
        public StorageClientException(string message) : base(message) { }
    }

    public class StorageServerException : Exception
    {
        public StorageServerException(string message) : base(message) { }
    }

    internal static class Names
    {
        static readonly Regex valid = new Regex("^[a-z0-9](?!.*--)[a-z0-9-]{1,61}[a-z0-9]$");

        internal static void Check(string name, string what)
        {
            if (name == null || !valid.IsMatch(name))
                throw new StorageClientException("The specified " + what + " name is not valid: " + name);
        }
    }

    public class CloudQueueClient
    {
        readonly string folder;
        internal CloudQueueClient(string folder) { this.folder = folder; }

        public CloudQueue GetQueueReference(string queueName)
        {
            return new CloudQueue(queueName, Path.Combine(folder, queueName ?? ""));
        }
    }

    public class CloudQueueMessage
    {
        internal string AsString;

        public CloudQueueMessage(string content) { AsString = content; }
    }

    public class CloudQueue
    {
        readonly string Name;
        readonly string folder;
        static long counter;

        internal CloudQueue(string name, string folder)
        {
            Name = name;
            this.folder = folder;
        }

        public void AddMessage(CloudQueueMessage message)
        {
            Names.Check(Name, "queue");
            Directory.CreateDirectory(folder);
            // Names sort in the order the messages were added.
            string id = DateTime.UtcNow.Ticks.ToString("D19") + "-" + System.Threading.Interlocked.Increment(ref counter).ToString("D10");
            File.WriteAllText(Path.Combine(folder, id + ".msg"), message.AsString, new UTF8Encoding(false));
        }
    }

    public class BlobRequestOptions
    {
        public TimeSpan Timeout { get; set; }
    }

    public class CloudBlobClient
    {
        readonly string folder;
        internal CloudBlobClient(string folder) { this.folder = folder; }

        public CloudBlobContainer GetContainerReference(string containerName)
        {
            return new CloudBlobContainer(containerName, Path.Combine(folder, containerName ?? ""));
        }
    }

    public class CloudBlobContainer
    {
        readonly string Name;
        readonly string folder;

        internal CloudBlobContainer(string name, string folder)
        {
            Name = name;
            this.folder = folder;
        }

        /// <summary>True if the container was created, false if it already existed.</summary>
        public bool CreateIfNotExist()
        {
            Names.Check(Name, "container");
            if (Directory.Exists(folder))
                return false;
            Directory.CreateDirectory(folder);
            return true;
        }

        public CloudBlob GetBlockBlobReference(string blobAddressUri)
        {
            return new CloudBlob(blobAddressUri, folder);
        }
    }

    public class CloudBlob
    {
        readonly string containerFolder;
        readonly string file;

        internal CloudBlob(string name, string containerFolder)
        {
            this.containerFolder = containerFolder;
            file = Path.Combine(containerFolder, name.Replace('\\', '/').Replace('/', Path.DirectorySeparatorChar));
        }

        public void UploadFile(string fileName, BlobRequestOptions options)
        {
            if (!Directory.Exists(containerFolder))
                throw new StorageClientException("The specified container does not exist.");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.Copy(fileName, file, true);
        }
    }
}
