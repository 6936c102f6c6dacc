/*
 * Declares org import from Excel in three steps: read rows from a stream, convert them into an
 * OrgsImportResult, then Save that result with the current user id.
 */
using DrabeVex.Models;
namespace DrabeVex.Services;

public interface IOrgImportService
{
    IEnumerable<OrgImportModel> ReadOrgsFromExcel(Stream stream);
    Task<OrgsImportResult> ConvertToOrgModel(IEnumerable<OrgImportModel> excelModels);
    Task Save(OrgsImportResult orgImportResult, string currentUserId);
}
