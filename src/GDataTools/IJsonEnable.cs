namespace GDataTools
{
    /// <summary>
    /// Marks the seed records (WB01.SD) that are read from the JSON seed files with Newtonsoft.Json.
    /// </summary>
    public interface IJsonEnable
    {
    }
}
