/*
 * An EventArgs subclass with no members of its own.
 */
using System;

namespace BrataRen.Framework.Services.GameService
{
  public class RankContainer : EventArgs
  {
  }
}
