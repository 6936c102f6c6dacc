using DrabeVex.Services;

namespace DrabeVex.Tests.Data;

public class SegmenterTests(SegmenterTests.Db db) : IClassFixture<SegmenterTests.Db>
{
    public class Db : DataFixture
    {
        public Db()
        {
            Sql("insert into user_info (user_id, name, user_status) values ('zgxm', '诸葛晓明', 1)").Wait();
        }
    }

    [Fact]
    public void User_names_are_kept_as_words_and_stop_words_are_dropped()
    {
        var words = db.Get<ISegmenterService>().Cut("诸葛晓明的项目");

        Assert.Equal(["诸葛晓明", "项目"], words);
    }
}
