using EasyNetQ.AutoSubscribe;

namespace DrabeVex.Events
{
    /// <summary>
    /// 事件消费者: the memory bus calls it directly; under RabbitMQ the auto-subscriber finds it as
    /// an IConsumeAsync.
    /// </summary>
    public interface IEventConsumer<in T> : IConsumeAsync<T> where T : class
    {
    }
}
