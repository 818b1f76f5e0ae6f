/// <summary>
/// Holds the social network backend (GoogleHandler) and starts it.
/// </summary>
public class SocialManager : Singleton<SocialManager>
{
    public SocialNetwork socialNetwork;

    public void InitSocial()
    {
        socialNetwork = new GoogleHandler();
        socialNetwork.SocialInit();
    }

    public override void Init()
    {
    }
}
