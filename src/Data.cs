/// <summary>
/// Пара (имя, данные) 
/// </summary>
class Data
{
    public string name;
    public string val;
    public Data(string n, string v) 
    {
        name = n;
        val = v;
    }
};
