/*
 * Game service provider contract covering authentication with events for sign-in and rank results,
 * score posting, player data sync, and leaderboard and achievement screens; achievement loads
 * return Unity social platform types through callbacks.
 */
using System;

using UnityEngine.SocialPlatforms;

namespace BrataRen.Framework.Services.GameService
{
	public interface IGameService : IProvider
	{
		event EventHandler				OnAuthenticate;
		event EventHandler<RankContainer>	OnRankAcquired;

		bool isAuthenticated{ get; }
		int PlayerRank{ get; }
		int TotalRanks{ get; }

		void		Authenticate();
		void 		SignOut();

		void 		ShowAchievements();
		void 		ShowLeaderboard();

		void		PostScore( long score);

		void		SyncPlayerData();

		void		LoadReportedAchievements( Action<IAchievement[]> callback);
		void		LoadAllAchievements( Action<IAchievementDescription[]> callback);

	}
}
