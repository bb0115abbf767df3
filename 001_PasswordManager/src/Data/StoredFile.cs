using System;

namespace PasswordManager.Data
{
    /// <summary>
    /// A file attached to a record field; Content is empty unless the file was read with its data.
    /// </summary>
    public class StoredFile
    {
        public Guid Id { get; set; } = Guid.Empty;
        public string FileName { get; set; } = "";
        public long Size { get; set; }
        public byte[] Content { get; set; } = new byte[0];
    }
}
