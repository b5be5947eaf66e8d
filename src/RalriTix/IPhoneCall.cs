namespace RalriTix
{
    /// <summary>
    /// Declares no members, so code holding only this type can call nothing on it.
    /// </summary>
    public interface IPhoneCall
    {
    }
}
