/*
 * Contract for a block exposing an integer content id and a click handler.
 */
namespace AldeVia.AndroidLibrary.Adapters
{
    using System;
    using AldeVia.Mobile.Domain;

    public interface IBlock
    {
        int BlockContentId { get; }

        void OnClick(object sender, EventArgs e);
    }
}
