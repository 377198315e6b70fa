/*
 * Analytics enumerations for event kinds, buffer task operations, debug or production mode, sync
 * or async buffer styles, and sandbox or production environments.
 */
using Newtonsoft.Json.Linq;

using System;

namespace BrataRen.Framework.Services.Analytics
{
	public enum EventType
	{
		INSTALL, LOGIN, EVENT, REVENUE, SERVER_REVENUE 
	}

	public enum BufferTaskType
	{
		ADD,
		REMOVE_HEAD,
		PERSIST,
		SEND,
	}

	public enum Mode
	{
		DEBUG, PROD
	}

	public enum BufferType
	{
		SYNC,
		ASYNC,
		ASYNC_PARTITIONED
	}

	public enum Environment
	{
		Sandbox, // Testing platform
		Production
	};
}
