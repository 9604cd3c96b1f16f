namespace VelvarioUPS_LocalDialogs
{
    /// <summary>
    /// Names the assembly that carries the local dialog pages and their images as embedded
    /// resources under "VelvarioUPS_LocalDialogs.LocalDialogs.".
    /// </summary>
    public class UPSLocalDialogs
    {
    }
}
