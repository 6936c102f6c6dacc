/*
 * Issues approval numbers of the form prefix + yyyyMM + sequence for the four audit types in the
 * prefix map. It keeps one counter row per type and month in TaskIdInfo. The row is read,
 * incremented and written inside one transaction. That transaction is committed before the id is
 * returned; on any exception it is rolled back and the exception is rethrown. Any other audit type
 * gets a fresh ObjectId string instead of a numbered id.
 */
using DrabeVex.Database;
using DrabeVex.Data;
using DrabeVex.Application.Interfaces;

namespace DrabeVex.Application.Commands.Handlers;

/// <summary>
/// 新建审批单号
/// 
/// ProjectIssue -> XMXF
/// ProjectChange -> XMBG
/// ProjectReceipt -> XMHZ
/// ProcessSchedule -> GCDD
/// </summary>
public class NewTaskIdCommandHandler(IDbContext db, IDateTime time) : IRequestHandler<NewTaskIdCommand, string>
{
    private readonly IDbContext _db = db;
    private readonly IDateTime _time = time;

    /// <summary>
    /// Only types listed here get numbered ids, and the mapped value is the first part of the
    /// result.
    /// </summary>
    private readonly Dictionary<AuditType, string> idPrefixDic = new()
        {
                {AuditType.ProjectIssue,"XMXF"},
                {AuditType.ProjectChange,"XMBG"},
                {AuditType.ProjectReceipt,"XMHZ"},
                {AuditType.ProcessSchedule,"GCDD"},
            };

    /// <summary>
    /// 格式化生成序号，不足5位时前面加0 追平到5位
    /// </summary>
    private static string GetNextSeqNumber(string seq)
    {
        // Pads to at least five digits but never truncates: 42 becomes 00042, while 123456 stays
        // 123456.
        var len = seq.Length > 5 ? seq.Length : 5;
        return (seq ?? "").PadLeft(len, '0');
    }

    public async Task<string> Handle(NewTaskIdCommand request, CancellationToken cancellationToken)
    {
        var type = request.Type;
        // The month comes from the injected clock, so the counter starts again at 1 when the
        // current month has no row yet.
        var yearMonth = _time.Now.ToString("yyyyMM");

        if (idPrefixDic.ContainsKey(type))
        {
            using var conn = _db.GetConnection();
            conn.Open();

            using var tran = conn.BeginTransaction();

            var prefix = idPrefixDic[type];

            try
            {
                var taskId = await conn.DbSet<TaskIdInfo>()
                    .Where(c => c.Type == (int)type && c.YearMonth == yearMonth)
                    .OrderByDescing(w => w.YearMonth)
                    .Limit(1)
                    .FirstOrDefaultAsync(tran);

                // This is the first id of a month, so a row with SeqNum 1 is inserted and the
                // fixed seq 00001 is used.
                var seq = "00001";
                if (taskId != null)
                {
                    // For an existing row, a stored SeqNum of 41 becomes 42 and is saved, and the
                    // result ends in 00042.
                    taskId.SeqNum++;
                    seq = GetNextSeqNumber(taskId.SeqNum.ToString());
                    await conn.UpdateAsync(taskId, tran);
                }
                else
                {
                    await conn.InsertAsync(
                        new TaskIdInfo()
                        {
                            Type = (int)type,
                            SeqNum = 1,
                            YearMonth = yearMonth,
                        },
                        tran
                        );
                }

                tran.Commit();
                return prefix + yearMonth + seq;
            }
            catch (Exception)
            {
                tran.Rollback();
                throw;
            }
        }
        return ObjectId.NewId().ToString();
    }
}
