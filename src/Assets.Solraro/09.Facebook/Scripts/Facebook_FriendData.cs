/*
 * Holds one friend's ID, display name and last update time.
 */
using System;

public class Facebook_FriendData
{
	public string	id;
	public string	name = string.Empty;
	public DateTime	dateUpdatedTime = new DateTime(0);
}
