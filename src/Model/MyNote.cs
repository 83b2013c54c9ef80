/*
 * Note record: title, content, creation time and the creating user as an object.
 */
using System;

namespace Office.Model
{
    public class MyNote
    {
        public int NoteId { get; set; }
        public string NoteTitle { get; set; }
        public string NoteContent { get; set; }
        public DateTime CreateTime { get; set; }
        public UserInfo CreateUser { get; set; }
    }
}
