/*
 * Columns after Start and before ReadonlyStart are editable; ReadonlyStart and any later column is
 * read-only.
 */
namespace MediaManager.ViewModel
{
    public static class MoColumnsExtension
    {
        public static bool IsEditable(this MoColumns This) => This > MoColumns.Start && This < MoColumns.ReadonlyStart;
        public static bool IsReadonly(this MoColumns This) => This >= MoColumns.ReadonlyStart;
    }
}
