using MediatR;

namespace DrabeVex.Application.Queries
{
    /// <summary>
    /// 生成一个唯一的新 ID
    /// </summary>
    public class GetNewIdQuery : IRequest<long>
    {
    }
}
