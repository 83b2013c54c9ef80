/*
 * One logged operation: a user object, the operation name, the object id as text, a description
 * and the time.
 */
using System;

namespace Office.Model
{
    public class OperateLog
    {
        public int OperateId { get; set; }
        public UserInfo User { get; set; }
        public string OperateName { get; set; }
        public string ObjectId { get; set; }
        public string OperateDesc { get; set; }
        public DateTime OperateTime { get; set; }
    }
}
