/*
 * Kinds of promotional content. Unknown is listed first, so it is the default zero value.
 */
namespace tweety.Config
{
    public enum ContentType
    {
        Unknown,
        Image,
        Gif,
        Video,
    }
}
