/*
 * Holds one Jieba segmenter per instance. At construction it is loaded with the names from the
 * user_info table as a custom dictionary. Text is cut into lowercased, distinct tokens after a
 * stopword list read from configuration is removed. RefreshUserDict can be called again later to
 * add names or extra dictionary text to the same segmenter.
 */
using Dapper;
using NorvoRix.Segmenter;
using DrabeVex.Database;

namespace DrabeVex.Services.Implementations;

public class SegmenterService : ISegmenterService
    {
        private readonly IDbContext _db;
        private readonly JiebaSegmenter segmenter;

        public SegmenterService(IDbContext db)
        {
            _db = db;
            segmenter = new JiebaSegmenter();
            RefreshUserDict();
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the stopwords are read before the
        /// user dictionary query runs.
        /// </summary>
        private readonly HashSet<string> Stopwords = GetStopwords();

        internal static HashSet<string> GetStopwords()
        {        
        var stopwords = new HashSet<string>();
        var lines = ConfigManager.GetFileContentByLines(ConfigFileType.StopWords);
        foreach (string word in lines)
            stopwords.Add(word.Trim());

            return stopwords;
        }

        /// <summary> 分词，去除停止词后统一转小写并去重 </summary>
        public IEnumerable<string> Cut(string text, bool cutAll = false, bool hmm = true)
        {
            if (text.IsNullOrWhiteSpace())
                return Enumerable.Empty<string>();

            // Except compares tokens with the stopwords before lowercasing, so only stopword
            // entries in the exact same case are removed.
            var words = Segmenter.Cut(text, cutAll, hmm).Except(Stopwords);
            return words.Select(s => s.ToLower()).Distinct();
        }
        /// <summary> 分词，大写单词分词可能会跟字母粘贴在一起,后面要强制加一个空格  ....</summary>
        public IEnumerable<string> CutForSearchInParallel(string text, bool hmm = true)
        {
            //提前将大写字母单词拆离开
            var sb = new System.Text.StringBuilder(text);
            var strs = System.Text.RegularExpressions.Regex.Matches(text,"[a-zA-Z]+").Cast<System.Text.RegularExpressions.Match>();
            foreach ( var str in strs )
            {
                // Each run of Latin letters is appended again after a space, e.g. "ABC测试" becomes
                // "ABC测试 ABC", so the letters also come out as a separate token.
                sb.Append($" {str.Value}");
            }

            var words = Segmenter.CutForSearchInParallel(sb.ToString(),hmm).Except(Stopwords);
            return words.Select(s => s.ToLower()).Distinct();
        }
        /// <summary> 动态加载自定义词典：用户姓名，以及可选的额外词典文本（默认空串即不追加） </summary>
        public void RefreshUserDict(string text = "")
        {
            //用 user_info 表中的名字来分词，增加自定义词典的可用性
            var db = _db.GetConnection();
            // Each name becomes one line of the dictionary text passed to LoadUserDict; the extra
            // text is loaded in a second call, and only when it is not blank.
            var names = db.Query<string>("select name from user_info").ToList();
            segmenter.LoadUserDict(string.Join("\n", names));
            if (text.IsNotNullAndWhiteSpace()) segmenter.LoadUserDict(text);
        }

        public JiebaSegmenter Segmenter => segmenter;
    }
