using MediatR;

namespace DrabeVex.Application.Queries
{
    /// <summary>
    /// 生成一个唯一的新编码
    /// </summary>
    public class GetNewCodeQuery : IRequest<string>
    {
    }
}
