/*
 * Keeps a static, process-wide list of named callbacks. Post calls every callback registered under
 * a name, in registration order, and passes each one the same object. Duplicate registrations are
 * allowed, and RemoveAll or Clear unregister them.
 */
namespace WelleTia {
	using System;
	using System.Collections.Generic;

	public class CZNotification {
        private static List<CZNoti> notifications = new List<CZNoti>();

		public static void Add(string name, Action<dynamic> action) {
            notifications.Add(new CZNoti(name, action));
		}

		public static int RemoveAll(string name) {
			return notifications.RemoveAll(item => item.Name.Equals(name));
		}

		public static void Clear() {
			notifications.Clear();
		}

		public static void Post(string name, object obj) {
            // FindAll copies the matches first, so a callback that adds or removes registrations
            // does not disturb this loop.
            List<CZNoti> items = notifications.FindAll(item => item.Name.Equals(name));
			foreach(CZNoti item in items) {
				var c = item.CallBack;
				if(c == null) continue;
				c(obj);
			}
		}

		private class CZNoti {
			public string Name { get; private set; }
			public Action<object> CallBack { get; private set; }

			public CZNoti(string name, Action<object> action) {
				Name = name;
				CallBack = action;
			}
		}
	}
}
