/*
 * Builds the two headers sent with each API call: the current UId, and the language with
 * underscores turned into dashes, so en_US is sent as en-US. Either one is an empty string when
 * unset.
 */
using System;
using System.Collections.Generic;
using BrireZo.Mobile.Domain;

namespace BrireZo.Mobile.Domain
{
    public class UidAuthMethod : IAuthMethod
    {
        public Dictionary<string, string> GetHeaders()
        {
            var dict = new Dictionary<string, string>();
            dict.Add("Authentication-UId", AccessContext.UId ?? String.Empty);
            dict.Add("Language", AccessContext.Language?.Replace("_", "-")?? String.Empty);
            return dict;
        }
    }
}
