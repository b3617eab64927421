// Device stand-in: Android.Text (input types, text change events), written from what the app calls.
using System;
using System.Collections.Generic;

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4, MaskClass = 15,
        TextFlagCapCharacters = 0x1000, TextFlagCapWords = 0x2000, TextFlagCapSentences = 0x4000, TextFlagMultiLine = 0x20000, TextFlagNoSuggestions = 0x80000,
        TextVariationEmailAddress = 0x20, TextVariationPassword = 0x80,
        NumberFlagSigned = 0x1000, NumberFlagDecimal = 0x2000,
        DatetimeVariationDate = 0x10, DatetimeVariationTime = 0x20,
    }

    public partial class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text) { Text = text; }

        public IEnumerable<char> Text { get; }
    }
}
