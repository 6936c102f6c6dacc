/*
 * Enumerates setup items, namely web host, PostgreSQL, RabbitMQ, Redis and email, numbered 0, 1,
 * 10, 20 and 30.
 */
using System.ComponentModel;

namespace DrabeVex;

public enum SystemSetupType
{
    [Description("系统访问地址")] WebHost = 0,
    [Description("数据库")] PostgreSQL = 1,
    [Description("消息队列")] RabbitMQ = 10,
    [Description("缓存")] Redis = 20,
    [Description("邮箱")] Email = 30
}
