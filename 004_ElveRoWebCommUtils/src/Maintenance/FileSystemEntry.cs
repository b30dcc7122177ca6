namespace ElveRo.WebCommUtils.Maintenance {
   /// <summary>
   /// One entry of a directory listing read from the device (ftp.json?dir=).
   /// </summary>
   public class FileSystemEntry {
      public string Name { get; private set; }
      public string Directory { get; private set; }
      public bool IsDirectory { get; private set; }
      public int Size { get; private set; }
      public int Owner { get; private set; }

      public FileSystemEntry(string name, string directory, bool isDirectory, int size, int owner) {
         Name = name;
         Directory = directory;
         IsDirectory = isDirectory;
         Size = size;
         Owner = owner;
      }
   }
}
