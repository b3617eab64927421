/*
 * Declares a logging contract covering initialization, messages, exceptions, metadata as names or
 * a dictionary, the current screen and a key.
 */
using System;
using System.Collections.Generic;
using BrireZo.Mobile.Domain;

namespace BrireZo.Mobile.Domain
{
	public interface ILogger
	{
		void Init();
		void Log(String message);
        void LogException(Exception exception);
        void AddMetaData(String companyName, String userName);
        void AddMetaData(Dictionary<String, String> metadata);
        void SetCurrentScreen(String screen);
        void SetKey(String key);
	}

}
