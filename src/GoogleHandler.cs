/*
 * Implements the SocialNetwork contract with inert members: the token is always empty, login state
 * is always false, and every action does nothing except SocialInit, which only writes a log line.
 */
using System;
using UnityEngine;
using Object = System.Object;

public sealed class GoogleHandler : SocialNetwork
{
	public override string AccessToken
	{
		get
		{
			return "";
		}
	}

	public override bool IsLoggedIn
	{
		get
		{
			return false;
		}
	}

	public override void CheckPublishPermission(Action<bool> onGetFinishPermission)
	{
	}

	public override void InviteFriend()
	{
	}

	public override void OnApplicationPause(bool pauseStatus)
	{
	}

	public override void Publish(string content, string url, Action<bool> onShareComplete)
	{
	}

	public override void SocialInit()
	{
		AppUtils.Log("SocialInit");
	}

	public override void SocialLogin()
	{
	}

	public override void SocialLogout()
	{
	}
}
