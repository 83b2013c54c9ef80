/*
 * One login attempt: the user as an object, the time, IfSuccess as an int, the client IP and a
 * description.
 */
using System;

namespace Office.Model
{
    public class LoginLog
    {
        public int LoginId { get; set; }
        public UserInfo User { get; set; }
        public DateTime LoginTime { get; set; }
        public int IfSuccess { get; set; }
        public string LoginUserIp { get; set; }
        public string LoginDesc { get; set; }
    }
}
