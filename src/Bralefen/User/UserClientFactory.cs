using Bralefen.User.Detail;

namespace Bralefen.User
{
    /// <summary>
    /// UserClient(NetworkClient) 생성기.
    /// </summary>
	public static class UserClientFactory
	{
        /// <summary>
        /// UserClient(인터페이스를 상속을 통하여 클래스로 정의됨) 생성기.
        /// </summary>
		public static IUserClient CreateUserClient(IUserClientCallbacks callbacks)
		{
            // Every call builds a new client around the given callbacks; no instance is shared or
            // cached.
            return new UserClient(callbacks);
		}
	}
}
