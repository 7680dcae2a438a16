namespace LorreRex
{
    /// <summary>
    /// Holds one warning or error entry; the camelCase property names follow the JSON fields that
    /// GetResponseError reads.
    /// </summary>
    public class WarnErrorOutput
    {
        string _error;
        string _recordField;
        string _recordIdentifier;
        string _recordType;
        public string error { get => _error; set => _error = value; }
        public string recordField { get => _recordField; set => _recordField = value; }
        public string recordIdentifier { get => _recordIdentifier; set => _recordIdentifier = value; }
        public string recordType { get => _recordType; set => _recordType = value; }
    }
}
