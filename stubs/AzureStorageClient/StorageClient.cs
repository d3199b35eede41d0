// Stand-in for the Windows Azure SDK 1.x storage client (Microsoft.WindowsAzure.StorageClient.dll,
// namespaces Microsoft.WindowsAzure and Microsoft.WindowsAzure.StorageClient). That assembly is no
// longer served, and the newer storage packages no longer have these types. Only the members this
// project calls are here, plus the reading side (GetMessage/DeleteMessage, ListBlobs, Download*)
// so that what the project writes can be checked.
//
// Nothing goes over the network: each account is a local folder
//   <root>/<account name>/queues/<queue>/<one file per message>
//   <root>/<account name>/blobs/<container>/<blob name>
// where <root> is the environment variable AZURE_STORAGE_STANDIN_ROOT if set, else
// %LOCALAPPDATA%/AzureStorageStandIn. Messages are read back oldest first; a message stays in the
// queue until DeleteMessage. Queue and container names are checked as Azure checks them
// (3-63 characters: lower-case letters, digits, single hyphens); a bad name gives
// StorageClientException, as the service's "400 bad request" does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.WindowsAzure.StorageClient;

namespace Microsoft.WindowsAzure
{
    public class StorageCredentialsAccountAndKey
    {
        public string AccountName { get; private set; }
        public string Key { get; private set; }

        public StorageCredentialsAccountAndKey(string accountName, string key)
        {
            AccountName = accountName;
            Key = key;
        }
    }

    public class CloudStorageAccount
    {
        public StorageCredentialsAccountAndKey Credentials { get; private set; }
        internal string Folder;

        public CloudStorageAccount(StorageCredentialsAccountAndKey credentials, bool useHttps)
        {
            Credentials = credentials;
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
    public class StorageException : Exception
    {
        public StorageException(string message) : base(message) { }
    }

    public class StorageClientException : StorageException
    {
        public StorageClientException(string message) : base(message) { }
    }

    public class StorageServerException : StorageException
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
        public string Id { get; internal set; }
        public string AsString { get; private set; }

        public CloudQueueMessage(string content) { AsString = content; }
    }

    public class CloudQueue
    {
        public string Name { get; private set; }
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
            message.Id = id;
        }

        /// <summary>The oldest message, or null when the queue is empty.</summary>
        public CloudQueueMessage GetMessage()
        {
            if (!Directory.Exists(folder))
                return null;
            string[] files = Directory.GetFiles(folder, "*.msg");
            if (files.Length == 0)
                return null;
            Array.Sort(files, StringComparer.Ordinal);
            CloudQueueMessage message = new CloudQueueMessage(File.ReadAllText(files[0], Encoding.UTF8));
            message.Id = Path.GetFileNameWithoutExtension(files[0]);
            return message;
        }

        public void DeleteMessage(CloudQueueMessage message)
        {
            File.Delete(Path.Combine(folder, message.Id + ".msg"));
        }
    }

    public class BlobRequestOptions
    {
        public TimeSpan Timeout { get; set; }
    }

    public interface IListBlobItem
    {
        Uri Uri { get; }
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
        public string Name { get; private set; }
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

        public CloudBlockBlob GetBlockBlobReference(string blobAddressUri)
        {
            return new CloudBlockBlob(blobAddressUri, folder);
        }

        public IEnumerable<IListBlobItem> ListBlobs()
        {
            List<IListBlobItem> blobs = new List<IListBlobItem>();
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                    blobs.Add(new CloudBlockBlob(file.Substring(folder.Length + 1).Replace(Path.DirectorySeparatorChar, '/'), folder));
            }
            return blobs;
        }
    }

    public class CloudBlob : IListBlobItem
    {
        public string Name { get; private set; }
        readonly string containerFolder;
        readonly string file;

        internal CloudBlob(string name, string containerFolder)
        {
            Name = name;
            this.containerFolder = containerFolder;
            file = Path.Combine(containerFolder, name.Replace('\\', '/').Replace('/', Path.DirectorySeparatorChar));
        }

        public Uri Uri { get { return new Uri(Path.GetFullPath(file)); } }

        public void UploadFile(string fileName, BlobRequestOptions options)
        {
            if (!Directory.Exists(containerFolder))
                throw new StorageClientException("The specified container does not exist.");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.Copy(fileName, file, true);
        }

        public string DownloadText()
        {
            return File.ReadAllText(BlobFile(), Encoding.UTF8);
        }

        public void DownloadToFile(string fileName)
        {
            File.Copy(BlobFile(), fileName, true);
        }

        string BlobFile()
        {
            if (!File.Exists(file))
                throw new StorageClientException("The specified blob does not exist.");
            return file;
        }
    }

    public class CloudBlockBlob : CloudBlob
    {
        internal CloudBlockBlob(string name, string containerFolder) : base(name, containerFolder) { }
    }
}
