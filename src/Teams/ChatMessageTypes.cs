/*
 * String constants naming the kinds of team chat messages: leaving, joining, join wants, being
 * kicked, plain text and life requests.
 */
namespace Teams
{
public class ChatMessageTypes
{
	public const string LEFT_GROUP_TYPE 	= "left_group";
	public const string JOINED_GROUP_TYPE 	= "joined_group";
	public const string JOINED_WANTS_TYPE 	= "joined_wants";
	public const string KICKED_GROUP_TYPE 	= "kicked_group";
    public const string TEXT_MESSAGE_TYPE 	= "message";
    public const string REQUEST_LIVES_TYPE 	= "request_lives";
}
}
