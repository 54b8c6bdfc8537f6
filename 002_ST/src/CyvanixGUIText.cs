/*
 * Holds one shared table that maps short keys to English display text for buttons, relative-time
 * labels, errors, forum, friends, messaging, voice calls and matchmaking. SetUp must run before
 * any lookup: it builds a new table and stores it in the static field, and Get then reads strings
 * from it by key. Because the state is static, every caller sees the table from the most recent
 * SetUp call.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// All real state and behavior are static, so creating an instance gives access to nothing extra.
/// </summary>
public class CyvanixGUIText {

	/// <summary>
	/// Stays null until SetUp first runs, and a Get before that throws NullReferenceException. Keys
	/// use the default case-sensitive comparison.
	/// </summary>
	private static Dictionary <string, string> dictionary;

	/// <summary>
	/// Does nothing; the table is built only by SetUp.
	/// </summary>
	public CyvanixGUIText () {

	}

	/// <summary>
	/// The systemLanguage argument is never read, so every call builds the same English table. Each
	/// call makes a fresh dictionary, so calling SetUp again replaces the table instead of adding
	/// duplicate entries.
	/// </summary>
	public static void SetUp (SystemLanguage systemLanguage) {

		// The new table is assigned before it is filled. If an Add below threw, the field would
		// keep a partly filled table, and keys after the failing line would be missing.
		dictionary = new Dictionary <string, string> ();

		// Dictionary.Add throws ArgumentException on a key that is already present, so any new
		// entry needs a key not used anywhere in this method.
		dictionary.Add ("Done", "Done");
		dictionary.Add ("Yes", "Yes");
		dictionary.Add ("No", "No");
		dictionary.Add ("Search", "Search");
		dictionary.Add ("OK", "OK");

		dictionary.Add ("Cancel", "Cancel");
		// The key is lowercase and the value is capitalized. Lookups must use the exact key, so
		// Get("Now") would throw.
		dictionary.Add ("now", "Now");
		// The value begins with a space, so it can be joined directly after another string. For
		// example, "5 minutes" + Get("ago") gives "5 minutes ago".
		dictionary.Add ("ago", " ago");
		dictionary.Add ("minute", "minute");
		dictionary.Add ("min", "min");

		dictionary.Add ("minutes", "minutes");
		dictionary.Add ("hour", "hour");
		dictionary.Add ("hours", "hours");
		dictionary.Add ("day", "day");
		dictionary.Add ("days", "days");

		dictionary.Add ("WriteAComment", "Write a comment...");
		dictionary.Add ("send", "send");
		dictionary.Add ("Edit", "Edit");

		dictionary.Add ("Forum", "Forum");
		dictionary.Add ("Thread", "Thread");
		dictionary.Add ("Leaderboards", "Leaderboards");
		dictionary.Add ("MyProfile", "My Profile");
		dictionary.Add ("Delete", "Delete");

		dictionary.Add ("Subscribe", "Subscribe");
		dictionary.Add ("Unsubscribe", "Unsubscribe");
		dictionary.Add ("Loading", "Loading...");
		dictionary.Add ("NewThread", "New Thread");
		dictionary.Add ("EditProfile", "Edit Profile");

		dictionary.Add ("Submit", "Submit");
		dictionary.Add ("Username", "User name");
		dictionary.Add ("Description", "description");
		dictionary.Add ("Copy", "Copy");
		dictionary.Add ("Create", "Create");

		dictionary.Add ("Close", "Close");
		dictionary.Add ("Profile", "Profile");
		dictionary.Add ("ChooseImage", "Choose image");
		dictionary.Add ("TextTooLong", "Text too long");
		dictionary.Add ("CopyText", "Copy Text");

		dictionary.Add ("EditText", "Edit Text");
		dictionary.Add ("SaveImage", "Save Image");
		dictionary.Add ("AddImage", "Add Image");
		dictionary.Add ("AddImageFromLibrary", "Add Image from Library");
		dictionary.Add ("AddImageFromCamera", "Add Image from Camera");

		dictionary.Add ("ChangeImage", "Change Image");
		dictionary.Add ("ChangeImageFromLibrary", "Change Image from Library");
		dictionary.Add ("ChangeImageFromCamera", "Change Image from Camera");
		dictionary.Add ("Error", "Error");
		dictionary.Add ("ServerError", "A server error has been detected. Please try again later.");

		dictionary.Add ("Offline", "No Internet Connection");
		// Several error keys hold identical text. They stay separate keys so each one can be given
		// its own wording later without touching callers.
		dictionary.Add ("ThreadCreateError", "An unknown error has occured. Please try again later.");
		dictionary.Add ("CommentCreateError", "An unknown error has occured. Please try again later.");
		dictionary.Add ("CommentEditError", "An unknown error has occured. Please try again later.");
		dictionary.Add ("LoginError", "Login failed. Please try again.");

		dictionary.Add ("ScheduledMaintenance", "We are currently down for scheduled maintenance. We will be back soon. Thank you for your patience.");
		dictionary.Add ("UnscheduledMaintenance", "We are currently down for unscheduled maintenance. We will be back soon. Thank you for your patience.");
		dictionary.Add ("RegisterError", "Remote notification service error.");
		dictionary.Add ("UnknownError", "An unknown error has occured. Please try again later.");
		dictionary.Add ("ProfileUpdateError", "An unknown error has occured. Please try again later.");

		dictionary.Add ("ProfileUpdateSuccess", "Your profile has been updated.");
		dictionary.Add ("UserNotFound", "Can not find user.");
		dictionary.Add ("TimeOut", "Connection to server timed out. Please try again later.");
		dictionary.Add ("TimeOutUpload", "Could not upload data. Please try again later. ");
		dictionary.Add ("LonelyGroupError", "Cannot send a message to an empty group.");

		dictionary.Add ("ChoosePhoto", "Choose from Library");
		dictionary.Add ("TakePhoto", "Take a Photo");
		dictionary.Add ("CancelPhoto", "Cancel selected photo");

		dictionary.Add ("ConfirmDeleteThread", "Are you sure you want to delete the whole thread?");
		dictionary.Add ("ConfirmDeleteComment", "Are you sure you want to delete this comment?");
		dictionary.Add ("ThreadNone", "This thread was deleted.");

		dictionary.Add ("Today", "Today");
		dictionary.Add ("Weekly", "Weekly");
		dictionary.Add ("Total", "Total");
		dictionary.Add ("You", "You");
		dictionary.Add ("AllPlayers", "All Players");

		// Get returns this text unchanged, and nothing here replaces the "#". A caller must
		// substitute the count, so replacing "#" with "3" gives "You have 3 friend requests".
		dictionary.Add ("FriendRequestCount", "You have # friend requests");
		dictionary.Add ("Add", "Add");
		dictionary.Add ("Confirm", "Confirm");
		dictionary.Add ("Ignore", "Ignore");
		dictionary.Add ("Hide", "Hide");

		dictionary.Add ("NotNow", "Not Now");
		dictionary.Add ("Friend", "Friend");
		dictionary.Add ("Unfriend", "Unfriend");
		// Differs from "Friends" only by case. Both keys can exist because the comparison is
		// case-sensitive, and each returns text in its own casing.
		dictionary.Add ("FRIENDS", "FRIENDS");
		dictionary.Add ("Friends", "Friends");

		dictionary.Add ("FriendList", "Friend List");
		dictionary.Add ("Requesting", "Requesting");
		dictionary.Add ("Requested", "Requested");
		dictionary.Add ("FriendRequests", "Friend Requests");

		dictionary.Add ("AddFriend", "Add Friend");
		dictionary.Add ("RequestSent", "Request Sent");
		dictionary.Add ("Message", "Message");
		dictionary.Add ("ConfirmUnfriend", "Are you sure you want to unfriend?");

		dictionary.Add ("Messages", "Messages");
		dictionary.Add ("NewMessage", "New Message");
		dictionary.Add ("Members", "Members");
		dictionary.Add ("MemberList", "Member List");
		dictionary.Add ("To", "To:");

		dictionary.Add ("AddContact", "Add Contact");
		dictionary.Add ("PlusAddContact", "+ Add Contact");
		// Starts with a space, so a name placed before it needs no separator: "Ann" + this value
		// gives "Ann sent a photo."
		dictionary.Add ("SentAPhoto", " sent a photo.");
		dictionary.Add ("NotArrowDeletePair", "Cannot remove member from a pair group.");
		dictionary.Add ("GroupNone", "This group was deleted.");

		dictionary.Add ("NobodyElse", "Nobody else");
		dictionary.Add ("Groups", "Groups");
		dictionary.Add ("ConfirmDeleteGroup", "Are you sure you want to delete this group? ");
		dictionary.Add ("ConfirmRemoveMember", "Are you sure you want to remove this member? ");
		dictionary.Add ("ConfirmLeaveGroup", "Are you sure you want to leave from this group?");

		dictionary.Add ("NoSelectedMember", "Please select member.");
		dictionary.Add ("Accept", "Accept");
		dictionary.Add ("Decline", "Decline");
		dictionary.Add ("GroupCalls", "Group Calls");
		dictionary.Add ("Call", "Call");

		dictionary.Add ("End", "End");
		dictionary.Add ("Calling", "Calling");
		dictionary.Add ("SpeakerVolume", "Speaker Volume");
		dictionary.Add ("MicrophoneVolume", "Microphone Volume");
		dictionary.Add ("ConfirmToCall", "Group call");

		dictionary.Add ("GroupConferenceMemberLimitation", "Too many participants.");
		dictionary.Add ("VoiceChatAlredayExists", "Some group conference is already exists.");
		dictionary.Add ("VoiceChatConnectingNotification", "Voice chat is connecting");

		dictionary.Add ("MatchMaking", "Match making");
		dictionary.Add ("MultiplayerGame", "Multiplayer Game");
		dictionary.Add ("Players", "Players");
		dictionary.Add ("MatchMakingCanceled", "This match making request was canceled.");
		dictionary.Add ("AutoMatch", "Auto-Match");

		dictionary.Add ("AddUser", "Add User");
		dictionary.Add ("InputUserCode", "Please input User Code.");

	}

	/// <summary>
	/// Returns the stored string for an exact, case-sensitive key match, and no fallback text is
	/// ever given.
	/// </summary>
	public static string Get (string key) {

		// The indexer throws KeyNotFoundException for a key the table lacks, ArgumentNullException
		// for a null key, and NullReferenceException if SetUp has not run.
		return dictionary [key];
	}
}
