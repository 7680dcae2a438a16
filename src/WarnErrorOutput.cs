namespace LorreRex
{
    /// <summary>
    /// Holds one warning or error entry; camelCase property names presumably match the JSON fields
    /// for Newtonsoft.Json binding, so renaming them would break deserialization.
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
