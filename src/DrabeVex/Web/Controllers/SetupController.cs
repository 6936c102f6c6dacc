/*
 * Drives first-run system setup and license installation. Setup progress is stored as a config
 * entry whose Content holds a serialized SystemStepsModel: step-next and step-done read it through
 * GetSetupStepsQuery, rewrite Content, map the entry to an UpsertConfigInfoCommand and send it.
 * License upload and license check read a form file through the same extension and size gates,
 * then validate its lines with GetLicenseInfoQuery. Only the upload persists the result, through
 * UpsertLicenseCommand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Lib.AspNetCore.ServerSentEvents;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Exceptions;
using DrabeVex.Application.Mappings;
using DrabeVex.Application.Queries;
using DrabeVex.Controllers;
using DrabeVex.Domain;
using DrabeVex.SSE;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using NSwag.Annotations;

namespace DrabeVex.Web.Controllers;

[Route("api/setup")]
[OpenApiTag("系统设置模块")]
[ApiController]
public class SetupController : ApiController
{
    private readonly ILogger<SetupController> _logger;

    /// <summary>
    /// Extensions rejected for uploaded license files; Path.GetExtension keeps the leading dot, so
    /// "cert.sh" yields ".sh" and matches.
    /// </summary>
    private readonly HashSet<string> _disabledFileExtensionNames =
        new HashSet<string>() { ".js", ".bat", ".exe", ".sh", ".doc", ".xls", ".ppt", ".sql" };

    public SetupController(ILogger<SetupController> logger)
    {
        _logger = logger;
    }


    [HttpGet("step")]
    [Authorize(Roles = "admin")]
    [OpenApiOperation("系统设置进度", """系统设置进度""")]
    public async Task<IActionResult> GetCurrentStep()
    {
        var content = await Mediator.Send(new GetSetupStepsQuery());
        return Ok(content);
    }

    [HttpPut("step-next")]
    [Authorize(Roles = "admin")]
    [OpenApiOperation("系统设置下一步", """系统设置下一步""")]
    public async Task<IActionResult> SystemSetupStepNext()
    {
        var model = await Mediator.Send(new GetSetupStepsQuery());
        var step = model.GetSystemSteps();
        // The step counter advances by one while IsDone is carried over, e.g. step 2 becomes 3.
        var newStepModel = new SystemStepsModel(model == null ? 1 : step.CurrentStep + 1, step.IsDone);
        model.Content = newStepModel.ToJson();

        // The updated entry is mapped back to an upsert command and stamped with the caller, so it
        // is saved under the same config entry.
        var cmd = model.MapTo<UpsertConfigInfoCommand>();
        cmd.CurrentUserId = CurrentUserId;
        await Mediator.Send(cmd);
        return Ok();
    }

    [HttpPut("step-done")]
    [Authorize(Roles = "admin")]
    [OpenApiOperation("系统设置完成", """系统设置完成""")]
    public async Task<IActionResult> SystemSetupStepDone()
    {
        var model = await Mediator.Send(new GetSetupStepsQuery());
        var istep = model.GetSystemSteps();
        // The current step is kept and only the done flag is set to true.
        var step = new SystemStepsModel(istep.CurrentStep, true);
        model.Content = step.ToJson();

        var cmd = model.MapTo<UpsertConfigInfoCommand>();
        cmd.CurrentUserId = CurrentUserId;
        await Mediator.Send(cmd);
        // The static flag is raised only after the upsert has been awaited, so if the handler
        // throws, the flag is left unchanged.
        SystemSetup.IsSytemSetupCompleted = true;

        // When the caller is this literal account, its cookie session is ended after setup
        // completes.
        if (CurrentUserId == "drabevex")
        {
            await HttpContext.SignOutAsync(CookieAuthenticationDefaults.AuthenticationScheme);
        }

        return Ok();
    }

    [HttpPost("license")]
    [Authorize(Roles = "admin")]
    [OpenApiOperation("更新系统证书", """更新系统证书""")]
    public async Task<IActionResult> SetupSystemLicense([FromForm] IFormFile file)
    {
        if (file == null)
        {
            throw new PreconditionException("证书文件读取异常，请选择正确的证书文件");
        }

        CheckNotAllowFile(file.FileName);
        string data;
        try
        {
            // The limit is 2 * 1024 * 1024 = 2,097,152 bytes. This throw sits inside the try, so
            // the catch below logs it and replaces it with the read-error exception.
            if (file.Length > 2 * 1024 * 1024)
            {
                throw new PreconditionException("请选择正确的证书文件");
            }

            using var sr = new StreamReader(file.OpenReadStream());
            data = await sr.ReadToEndAsync();
            if (data.IsNullOrWhiteSpace() || data.IsNullOrWhiteSpace())
            {
                throw new PreconditionException("证书文件读取异常，请选择正确的证书文件");
            }
        }
        catch (Exception ex)
        {
            _logger.LogInformation("证书加载异常: {@ex}", ex);
            throw new PreconditionException("证书文件读取异常，请选择正确的证书文件");
        }

        // The data is split on \n only, so each line of a CRLF file keeps a trailing \r; lines
        // that fail IsNotNullAndWhiteSpace are dropped before validation.
        var lines = data.Split("\n").Where(c => c.IsNotNullAndWhiteSpace()).ToArray();
        var result = await Mediator.Send(new GetLicenseInfoQuery() { License = lines });
        if (!result.IsValid)
        {
            // The first validation error becomes the exception message.
            throw new PreconditionException(result.Errors.FirstOrDefault());
        }

        // The key comes from the validation result and the stored content is the last kept line.
        await Mediator.Send(new UpsertLicenseCommand()
        {
            Key = result.Key,
            Content = lines.Last(),
            CurrentUserId = CurrentUserId
        });
        return Ok(result);
    }

    [HttpPost("check-license")]
    [Authorize(Roles = "admin")]
    [OpenApiOperation("检查证书有效性", """检查证书有效性""")]
    public async Task<LicenseCheckResult> CheckLicense([FromForm] IFormFile file,
        [FromServices] ILogger<SetupController> logger)
    {
        // With a file, the license is validated and returned without being stored. Without a file,
        // the request falls through to CheckLicenseCommand.
        if (file != null)
        {
            CheckNotAllowFile(file.FileName);
            string data;
            try
            {
                if (file.Length > 2 * 1024 * 1024)
                {
                    throw new PreconditionException("请选择正确的证书文件");
                }

                using var sr = new StreamReader(file.OpenReadStream());
                data = await sr.ReadToEndAsync();
                if (data.IsNullOrWhiteSpace() || data.IsNullOrWhiteSpace())
                {
                    throw new PreconditionException("证书文件读取异常，请选择正确的证书文件");
                }
            }
            catch (Exception ex)
            {
                _logger.LogInformation("证书加载异常: {@ex}", ex);
                throw new PreconditionException("证书文件读取异常，请选择正确的证书文件");
            }

            // Unlike the upload path, the lines are passed unfiltered, so blank lines reach the
            // query.
            var result = await Mediator.Send(new GetLicenseInfoQuery() { License = data.Split("\n") });
            if (!result.IsValid)
            {
                throw new PreconditionException(result.Errors.FirstOrDefault());
            }

            return result;
        }

        var check = await Mediator.Send(new CheckLicenseCommand());
        return check;
    }

    private void CheckNotAllowFile(string filename)
    {
        // Any name whose extension is in the set is rejected with the same read-error message used
        // elsewhere.
        var extension = Path.GetExtension(filename);
        if (_disabledFileExtensionNames.Contains(extension))
        {
            throw new PreconditionException("证书文件读取异常，请选择正确的证书文件");
        }
    }
}
