// Stand-in for MvvmCross.Plugin.File: IMvxFileStore / IMvxFileStoreAsync over System.IO,
// relative paths taken from a root folder, absolute paths used as they are.
using System;
using System.IO;
using System.Threading.Tasks;

namespace MvvmCross.Plugin.File
{
    public interface IMvxFileStore
    {
        bool Exists(string path);

        void DeleteFile(string path);

        void EnsureFolderExists(string folderPath);

        bool TryReadTextFile(string path, out string contents);

        void WriteFile(string path, Action<Stream> writeMethod);

        Stream OpenWrite(string path);
    }

    public interface IMvxFileStoreAsync
    {
        Task<TryResult<byte[]>> TryReadBinaryFileAsync(string path);
    }

    public class TryResult<T>
    {
        public TryResult(bool operationSucceeded, T result)
        {
            OperationSucceeded = operationSucceeded;
            Result = result;
        }

        public bool OperationSucceeded { get; }

        public T Result { get; }
    }

    public class MvxFileStore : IMvxFileStore, IMvxFileStoreAsync
    {
        private readonly string _rootFolder;

        public MvxFileStore(string rootFolder)
        {
            _rootFolder = rootFolder;
        }

        public bool Exists(string path) => System.IO.File.Exists(FullPath(path));

        public void DeleteFile(string path) => System.IO.File.Delete(FullPath(path));

        public void EnsureFolderExists(string folderPath) => Directory.CreateDirectory(FullPath(folderPath));

        public bool TryReadTextFile(string path, out string contents)
        {
            var fullPath = FullPath(path);
            contents = System.IO.File.Exists(fullPath) ? System.IO.File.ReadAllText(fullPath) : null;
            return contents != null;
        }

        // Replaces the file with what writeMethod writes.
        public void WriteFile(string path, Action<Stream> writeMethod)
        {
            using (var stream = System.IO.File.Create(FullPath(path)))
            {
                writeMethod(stream);
            }
        }

        // Opens the file (created if missing) without truncating it, so callers can append.
        public Stream OpenWrite(string path) => new FileStream(FullPath(path), FileMode.OpenOrCreate, FileAccess.Write);

        public async Task<TryResult<byte[]>> TryReadBinaryFileAsync(string path)
        {
            var fullPath = FullPath(path);
            if (!System.IO.File.Exists(fullPath))
            {
                return new TryResult<byte[]>(false, null);
            }
            return new TryResult<byte[]>(true, await System.IO.File.ReadAllBytesAsync(fullPath));
        }

        private string FullPath(string path) => Path.Combine(_rootFolder, path);
    }
}
