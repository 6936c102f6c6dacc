using System.Threading.Tasks;

namespace DrabeVex.Events
{
    /// <summary>
    /// 事件钩子
    /// </summary>
    public interface IEventHook
    {
        /// <summary>
        /// 事件发布时触发
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="event"></param>
        /// <returns></returns>
        Task OnEventAsync<T>(T @event) where T : class, IIntegrationEvent;
    }
}
