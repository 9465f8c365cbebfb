using System.IO;
using Services;
using UnityEngine;

/// <summary>
/// The user signed in through the sign-in service, and the user's own folder.
/// </summary>
public class Login
{
	public SignInService API = new SignInService();

	public int currentUserId
	{
		get { return API.userId; }
	}

	/// <summary>
	/// The signed-in user's folder under the program's data folder; null without a user or
	/// without that folder.
	/// </summary>
	public string userPath
	{
		get
		{
			if (!API.isActiveSession)
			{
				return null;
			}
			string folder = Path.Combine(Application.persistentDataPath, "Users", currentUserId.ToString());
			return Directory.Exists(folder) ? folder : null;
		}
	}

	/// <summary>
	/// The site menu's entry that signs the user in or out.
	/// </summary>
	public void CreateButtonEntry(MenuHelper menu)
	{
		menu.AddItem(API.isActiveSession ? "Sign Out" : "Sign In", null, () =>
		{
			if (API.isActiveSession)
				API.SignOut();
			else if (!API.RequestSignIn())
				NotificationController.ShowWithInfoIcon("Unable to sign in.");
		});
	}
}
