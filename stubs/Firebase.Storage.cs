// Small working replacement for Firebase Storage (Firebase.Storage): an upload copies the local
// file into the storage folder under the folder that BUSAR_DATA names, and its DownloadUrl is the
// stored copy's file URI.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Firebase.Storage
{
    public class FirebaseStorage
    {
        public static FirebaseStorage DefaultInstance { get; } = new FirebaseStorage();

        public StorageReference GetReferenceFromUrl(string url) { return new StorageReference(""); }
    }

    public class StorageReference
    {
        readonly string path;
        internal StorageReference(string path) { this.path = path; }

        public StorageReference Child(string name) { return new StorageReference(path == "" ? name : path + "/" + name); }

        public Task<StorageMetadata> PutFileAsync(string filePath)
        {
            try
            {
                string stored = Path.Combine(LocalData.Folder, "storage", path);
                Directory.CreateDirectory(Path.GetDirectoryName(stored));
                File.Copy(filePath, stored, true);
                return Task.FromResult(new StorageMetadata { DownloadUrl = new Uri(stored) });
            }
            catch (Exception e)
            {
                return Task.FromException<StorageMetadata>(e);
            }
        }
    }

    public class StorageMetadata
    {
        public Uri DownloadUrl { get; internal set; }
    }
}
