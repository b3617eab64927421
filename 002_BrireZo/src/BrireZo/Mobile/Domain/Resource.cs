/*
 * Resource adds a code, a resource type and a profile picture to ModelBase's Id and Name.
 */
namespace BrireZo.Mobile.Domain
{
    public class Resource : ModelBase
    {
        public string          Code       { get; set; }
        public ResourceType    Type       { get; set; }
        public ThumbnailDocument ProfilePic { get; set; }
    }
}
