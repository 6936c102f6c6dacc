namespace DrabeVex;

/// <summary>
/// An API answer with a code, a message and data, such as a refused request's status code, its
/// first message and the messages by field.
/// </summary>
public record ApiResult<TCode, TMessage, TData>(TCode Code, TMessage Message, TData Data);
