namespace BrireZo.Mobile.Domain
{
    /// <summary>
    /// Device push token and its numeric type as sent to the server.
    /// </summary>
    public class PushToken
    {

        public string token { get; set; }
        public int type;
    }
}
