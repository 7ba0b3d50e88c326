/*
 * Holds one print job history record as eight private strings. Each is reached only through its
 * own set and get method pair, with no checks or conversion.
 */
namespace garvilia
{
    class JobHistoryItem
    {
        /// <summary>
        /// These fields mirror the eight GridManagement row properties, with _result in place of
        /// status.
        /// </summary>
        private string _no;
        private string _realTime;
        private string _time;
        private string _user;
        private string _docName;
        private string _page;
        private string _size;
        private string _result;
        public void setNo(string value) { _no = value; }
        public string getNo() { return _no; }
        public void setRealTime(string value) { _realTime = value; }
        public string getRealTime() { return _realTime; }
        public void setTime(string value) { _time = value; }
        public string getTime() { return _time; }
        public void setUser(string value) { _user = value; }
        public string getUser() { return _user; }
        public void setDocName(string value) { _docName = value; }
        public string getDocName() { return _docName; }
        public void setPage(string value) { _page = value; }
        public string getPage() { return _page; }
        public void setSize(string value) { _size = value; }
        public string getSize() { return _size; }
        public void setResult(string value) { _result = value; }
        public string getResult() { return _result; }
    }
}
