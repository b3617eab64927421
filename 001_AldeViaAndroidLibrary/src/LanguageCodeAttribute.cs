/*
 * Attribute holding a language code string, which GetCode reads from Language members.
 */
using System;

namespace AldeVia.AndroidLibrary
{
    public class LanguageCodeAttribute : Attribute 
    {
        public string Code {get;}
        public LanguageCodeAttribute(string code)
        {
            Code = code;
        }
    }
}
