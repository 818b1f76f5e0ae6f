/*
 * Contract for a social login provider: setup, login and logout, a publish-permission check and a
 * publish call that both answer through bool callbacks, friend invites, and an app-pause hook. The
 * abstract class restates these as abstract members. It also adds a settable UserId and read-only
 * AccessToken and IsLoggedIn for subclasses to supply.
 */
using System;
using UnityEngine;

public interface ISocialNetwork
{
	void SocialInit ();

	void SocialLogin ();

	void SocialLogout ();

	void CheckPublishPermission (Action<bool> onGetFinishPermission);

	void Publish (string content, string url, Action<bool> onShareComplete);

	void InviteFriend ();

	void OnApplicationPause (bool pauseStatus);
}

public abstract class SocialNetwork : ISocialNetwork
{
    public abstract void SocialInit();
    public abstract void SocialLogin();
    public abstract void SocialLogout();
    public abstract void CheckPublishPermission(Action<bool> onGetFinishPermission);
    public abstract void Publish(string content, string url, Action<bool> onShareComplete);
    public abstract void InviteFriend();
    public abstract void OnApplicationPause(bool pauseStatus);
    public virtual string UserId { get; set; }
    public abstract string AccessToken { get; }
    public abstract bool IsLoggedIn { get; }
}
