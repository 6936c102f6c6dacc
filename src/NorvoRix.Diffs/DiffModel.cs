/*
 * One property-level difference: owner key and prefix, raw and display property names, and the new
 * and old values.
 */
namespace NorvoRix.Diffs
{
    public class DiffModel
    {
        public string Id { get; set; }
        public string Prefix { get; set; }
        public string Property { get; set; }
        public string PropertyName { get; set; }
        public object NewContent { get; set; }
        public object OldContent { get; set; }
    }
}
