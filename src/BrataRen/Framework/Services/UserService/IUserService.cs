/*
 * User service contract returning a user ID and IDFA, dependent on a data store.
 */
using BrataRen.Framework.Services.Database;


namespace BrataRen.Framework.Services.UserService
{
	public interface IUserService : 
		IProvider, IHasOPDependency<IDataStore>
	{
		string GetUserID();

		string GetIDFA();
	}
}
