using Newtonsoft.Json;
using System.Collections.Generic;

namespace DrabeVex.Application.Models;

/// <summary>
/// 命令执行结果基类（无数据）
/// </summary>
public class CommandResult
{
	/// <summary>
	/// 错误集合
	/// </summary>
	private readonly List<CommandError> _errors = new List<CommandError>();

	/// <summary>
	/// 构造函数
	/// </summary>
	protected CommandResult()
	{
	}

	/// <summary>
	/// 操作成功时的结果
	/// </summary>
	public static CommandResult SuccessResult => new CommandResult();

	/// <summary>
	/// 构造函数
	/// </summary>
	/// <param name="errorMessage"></param>
	public CommandResult(string errorMessage)
	{
		// A result built with a message starts with one error, so Success is false.
		AddError(errorMessage);
	}

	/// <summary>
	/// 是否成功
	/// </summary>
	public bool Success => _errors.Count == 0;

	/// <summary>
	/// 是否失败
	/// </summary>
	[JsonIgnore]
	public bool Fail => _errors.Count > 0;
		
	/// <summary>
	/// 添加失败原因集合
	/// </summary>
	/// <param name="error"></param>
	public void AddError(string error)
	{
		// Errors are added even when the message is null or duplicated.
		_errors.Add(new CommandError(error));
	}

	/// <summary>
	/// 获取失败原因
	/// </summary>
	public IReadOnlyList<CommandError> Errors => _errors.AsReadOnly();

	/// <summary>
	/// 操作失败时的结果
	/// </summary>
	/// <param name="error">错误原因</param>
	/// <returns></returns>
	public static CommandResult Failure(string error)
	{
		return new CommandResult(error);
	}
}

/// <summary>
/// 命令执行结果类（存在数据）
/// </summary>
/// <typeparam name="TData">数据类型</typeparam>
public class CommandResult<TData>
{
	/// <summary>
	/// 错误集合
	/// </summary>
	private readonly List<CommandError> _errors = new List<CommandError>();

	/// <summary>
	/// 构造函数
	/// </summary>
	public CommandResult()
	{
		// Data stays default until set, and SuccessResult(default) gives a success with no data.
		Data = default(TData);
	}

	/// <summary>
	/// 构造函数
	/// </summary>
	public CommandResult(string errorMessage)
	{
		// Failure results keep Data at default, so read Data only when Success is true.
		Data = default(TData);
		AddError(errorMessage);
	}

	/// <summary>
	/// 操作成功时的结果
	/// </summary>
	/// <param name="data">数据</param>
	/// <returns></returns>
	public static CommandResult<TData> SuccessResult(TData data) => new CommandResult<TData>
	{
		// 操作结果成功，有数据
		Data = data
	};

	/// <summary>
	/// 数据
	/// </summary>
	public TData Data { get; private set; }

	/// <summary>
	/// 是否成功
	/// </summary>
	public bool Success => _errors.Count == 0;

	/// <summary>
	/// 是否失败
	/// </summary>
	[JsonIgnore]
	public bool Fail => _errors.Count > 0;
		
	/// <summary>
	/// 添加失败原因集合
	/// </summary>
	/// <param name="error"></param>
	public void AddError(string error)
	{
		_errors.Add(new CommandError(error));
	}

	/// <summary>
	/// 获取失败原因
	/// </summary>
	public IReadOnlyList<CommandError> Errors => _errors.AsReadOnly();

	/// <summary>
	/// 操作失败时的结果
	/// </summary>
	/// <param name="error">错误原因</param>
	/// <returns></returns>
	public static CommandResult<TData> Failure(string error)
	{
		return new CommandResult<TData>(error);
	}
}

/// <summary>
/// Holds one error message; it cannot be changed after it is created.
/// </summary>
public sealed class CommandError
{
	/// <summary>
	/// 构造函数
	/// </summary>
	/// <param name="message">错误信息</param>
	public CommandError(string message)
	{
		Message = message;
	}

	/// <summary>
	/// 错误信息
	/// </summary>
	public string Message { get; }
}
