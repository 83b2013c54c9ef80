/*
 * File or folder record: type and owner are objects and the parent is a plain id. The file tests
 * set IfDelete to 1 for deleted entries.
 */
using System;

namespace Office.Model
{
    public class FileInfo
    {
        public int FileId { get; set; }
        public string FileName { get; set; }
        public FileTypeInfo FileType { get; set; }
        public string Remark { get; set; }
        public UserInfo FileOwner { get; set; }
        public DateTime CreateDate { get; set; }
        public int ParentId { get; set; }
        public string FilePath { get; set; }
        public int IfDelete { get; set; }
    }
}
