// Device stand-in: Android.Text (input types, text change events), written from what the app calls.
using System;

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4, MaskClass = 15,
        NumberFlagSigned = 0x1000, NumberFlagDecimal = 0x2000,
    }

    public partial class TextChangedEventArgs : EventArgs { }
}
