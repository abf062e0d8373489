/// <summary>
/// An empty class: it declares no fields or other members.
/// </summary>
public class FriendsDetails
{
}
