/*
 * Notification provider contract with an enable toggle and service registration.
 */
namespace BrataRen.Framework.Services.Notifications
{
	public interface INotification : IProvider
	{
		bool isEnabled { get; set; }

		void RegisterNotificationService();
	}
}
