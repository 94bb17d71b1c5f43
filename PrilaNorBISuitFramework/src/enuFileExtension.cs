namespace PrilaNor.BISuit.Framework
{
    /// <summary>
    /// Extensions of the data files the suite reads from a share folder.
    /// </summary>
    public enum enuFileExtension
    {
        csv = 0,
        xls = 1,
        xlsx = 2
    }
}
