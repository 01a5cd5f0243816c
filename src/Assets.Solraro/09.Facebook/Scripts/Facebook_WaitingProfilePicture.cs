/// <summary>
/// Pairs a profile ID with the object waiting for its picture.
/// </summary>
public class Facebook_WaitingProfilePicture
{
	public string								facebookID;
	public Facebook_ProfilePictureLoadInterface	obj;
}
