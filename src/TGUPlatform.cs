/// <summary>
/// Holds one shared TGCPlatform value; nothing in this class assigns it.
/// </summary>
public class TGUPlatform
{
    public static TGCPlatform m_TGCPlatform;
}
