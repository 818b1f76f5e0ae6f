/// <summary>
/// Holds one player's id, name, score, avatar and country as public fields.
/// </summary>
public class DBPlayerScore
{
    public string userId;
    public string name;
    public int score;
    public string avatar;
    public string country;
}
