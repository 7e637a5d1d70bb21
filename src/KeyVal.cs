/// <summary>
/// Holds a string key and its string value as read-write properties, both set by the constructor.
/// </summary>
class KeyVal
{
    private string key;
    private string val;
    public string Key
    {
        get { return this.key; }
        set { this.key = value; }
    }
    public string Val
    {
        get { return this.val; }
        set { this.val  = value; }
    }
    public KeyVal(string k, string v)
    {
        key = k;
        val = v;
    }

}
