/*
 * Seeds one user, then shows that the segmenter's Cut keeps that user's full name as one word and
 * drops the stop word 的. CutForSearchInParallel keeps the name as a term and lower-cases latin
 * text.
 */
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
        var segmenter = db.Get<ISegmenterService>();

        Assert.Equal(["诸葛晓明", "项目"], segmenter.Cut("诸葛晓明的项目"));
        // As the search index cuts titles: in search mode, with latin words lower-cased.
        var terms = segmenter.CutForSearchInParallel("诸葛晓明的ABC计划");
        Assert.Contains("诸葛晓明", terms);
        Assert.Contains("abc", terms);
        Assert.DoesNotContain("的", terms);
    }
}
