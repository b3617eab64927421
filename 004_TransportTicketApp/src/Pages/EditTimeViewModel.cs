/*
 * Holds an edited time and on/off flag beside their default values, plus a remark; validation asks
 * for a remark only when the flag or the time differs from its default, and Copy returns a new
 * object with the same five values.
 */
using System;
using Android.Content;
using AldeVia.AndroidLibrary.Code;

namespace TransportTicketApp.Pages
{
   public class EditTimeViewModel
   {
      public bool Enabled { get; set; }

      public bool DefaultEnabled { get; set; }

      public TimeSpan Time { get; set; }

      public TimeSpan DefaultTime { get; set; }

      public string Remark { get; set; }

      public ValidationList<EditTimeViewModel> Validate(Context ctx)
      {
         ValidationList<EditTimeViewModel> vl = new ValidationList<EditTimeViewModel>(ctx);
         // The && pair binds tighter than ||, so for example Time 08:30 against a DefaultTime of
         // 08:00 with an empty Remark gives false, and the reason message is attached to Remark.
         bool isValid = Enabled == DefaultEnabled && Time == DefaultTime || !string.IsNullOrEmpty(Remark);
         vl.Validate<string>(isValid, m => m.Remark, Resource.String.mst_msg_reason);
         return vl;
      }

      public EditTimeViewModel Copy()
      {
         return new EditTimeViewModel()
         {
            Enabled = Enabled,
            DefaultEnabled = DefaultEnabled,
            DefaultTime = DefaultTime,
            Remark = Remark,
            Time = Time
         };
      }
   }
}
