// Plain stand-in for the GCM push plugin: registration makes a local id (no network) and hands it to the
// registered callback, which may be set before or after Register (the real plugin answers later).
using System;

public static class GCM
{
	static string registrationId;
	static bool delivered;
	static Action<string> onRegistered;

	public static void Initialize() { }
	public static bool IsRegistered() { return registrationId != null; }
	public static string GetRegistrationId() { return registrationId ?? ""; }

	public static void Register(params string[] senderIds)
	{
		if (registrationId == null) registrationId = "local-gcm-" + Guid.NewGuid().ToString("N");
		delivered = false;
		Deliver();
	}

	public static void SetRegisteredCallback(Action<string> callback) { onRegistered = callback; Deliver(); }
	public static void SetErrorCallback(Action<string> callback) { }

	static void Deliver()
	{
		if (delivered || registrationId == null || onRegistered == null) return;
		delivered = true;
		onRegistered(registrationId);
	}
}
