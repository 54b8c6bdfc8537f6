/*
 * Holds the signed-in user, an access token and one instance of each service, every service built
 * with a reference back to this client. The constructor creates the token first, then all
 * services, and only then starts a coroutine on the given MonoBehaviour that calls
 * NotificationService.Process once per frame for as long as that MonoBehaviour runs it. Callers
 * reach the services through the properties and reach the host MonoBehaviour through GetMono.
 */
using System.Collections;
using UnityEngine;
using Cyvanix.AppSteroid.Models;
using Cyvanix.AppSteroid.Services;

namespace Cyvanix.AppSteroid {
	public class Client {
		/// <summary>
		/// Host object that runs this client's coroutines; GetMono hands it to other code.
		/// </summary>
		private MonoBehaviour mono;

		protected User user = new User();

		public User User {
			get {
				return user;
			}

			set {
				user = value;
			}
		}

		public AccessToken AccessToken {
			get;
			set;
		}

		public UserService UserServece {
			get;
			protected set;
		}

		public NotificationService NotificationService {
			get;
			protected set;
		}

		public ForumService ForumService {
			get;
			protected set;
		}

		public KeyValueDataStorageService KeyValueDataStorageService {
			get;
			protected set;
		}

		public GroupService GroupService {
			get;
			protected set;
		}

		public FriendshipService FriendshipService {
			get;
			protected set;
		}

		public SecurityService SecurityService {
			get;
			protected set;
		}

		public UtilityService UtilityService {
			get;
			protected set;
		}

		public GroupConferenceService GroupConferenceService {
			get;
			protected set;
		}

		public LeaderboardService LeaderboardService {
			get;
			protected set;
		}

		public DirectMessageService DirectMessageService {
			get;
			protected set;
		}

		public MatchMakingService MatchMakingService {
			get;
			protected set;
		}

		public CustomMessageService CustomMessageService {
			get;
			protected set;
		}

		/// <summary>
		/// Unity runs a coroutine's body up to its first yield inside StartCoroutine, so Process is
		/// first called during this constructor; NotificationService must already be assigned by
		/// then.
		/// </summary>
		public Client(MonoBehaviour mono) {
			this.mono = mono;

			AccessToken = new AccessToken();

			UserServece = new UserService(this);
			NotificationService = new NotificationService(this);
			ForumService = new ForumService(this);
			KeyValueDataStorageService = new KeyValueDataStorageService(this);
			GroupService = new GroupService(this);
			FriendshipService = new FriendshipService(this);
			SecurityService = new SecurityService(this);
			GroupConferenceService = new GroupConferenceService(this);
			LeaderboardService = new LeaderboardService(this);
			DirectMessageService = new DirectMessageService(this);
			MatchMakingService = new MatchMakingService(this);
			CustomMessageService = new CustomMessageService(this);
			UtilityService = new UtilityService(this);

			mono.StartCoroutine(UpdateNotification());
		}

		/// <summary>
		/// Clears the stored user and the token but keeps the same User and AccessToken objects, so
		/// code holding references to them sees the cleared state.
		/// </summary>
		public void DeleteExistUser() {
			User.DeleteExistUser();
			AccessToken.Clear();
		}

		public MonoBehaviour GetMono() {
			return mono;
		}

		private IEnumerator UpdateNotification() {
			while (true) {
				NotificationService.Process();
				// Returning a plain value instead of a yield instruction makes Unity resume this
				// loop on the next frame.
				yield return 1;
			}
		}
	}
}
