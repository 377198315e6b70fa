/*
 * High score contract: report new scores, read the best, and register listeners receiving long
 * values.
 */
using System;

namespace BrataRen.Framework.Services.HiScore
{
	public interface IHighScore : IProvider
	{
		void NewScore( long score);

		long GetHighScore();

		void AddListener( Action<long> listener);

		void RemoveListener( Action<long> listener);
	}
}
