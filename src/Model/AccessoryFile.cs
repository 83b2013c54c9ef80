/*
 * Data record for an attachment: its owning file as a FileInfo object, plus name, size, type code,
 * date and path.
 */
using System;

namespace Office.Model
{
    public class AccessoryFile
    {
        public int AccessoryId { get; set; }
        public FileInfo File { get; set; }
        public string AccessoryName { get; set; }
        public int AccessorySize { get; set; }
        public int AccessoryType { get; set; }
        public DateTime CreateDate { get; set; }
        public string AccessoryPath { get; set; }
    }
}
