/*
 * Declares an empty message class with no members, so only its type carries meaning.
 */
namespace DrabeVex.Actors.Messages
{
	public class Ping
	{
	}
}
