using System.Collections.Generic;

namespace DrabeVex
{
    /// <summary>
    /// Outcome of a command: success means the error list is empty, so any added error turns it
    /// into a failure.
    /// </summary>
    public class CommandResult
    {
        private readonly List<CommandError> _errors = new List<CommandError>();

        /// <summary>
        /// 是否成功
        /// <para>无任何<see cref="T:DrabeVex.CommandError" />  错误信息,则进入成功操作</para>
        /// </summary>
        public bool Success => _errors.Count == 0;

        /// <summary>
        /// 是否失败
        /// </summary>
        public bool Fail => _errors.Count > 0;


        /// <summary>
        /// Protected so callers go through SuccessResult or Failure instead of building an empty
        /// result directly.
        /// </summary>
        protected CommandResult()
        {
        }

        /// <summary>
        /// Returns a new instance on every read, so adding errors to one never affects another.
        /// </summary>
        public static CommandResult SuccessResult => new CommandResult();

        /// <summary>
        /// 设置一个错误信息到错误列表
        /// </summary>
        /// <param name="error"></param>
        public void AddError(string error)
        {
            // Errors can be added after construction, which flips Success to false.
            _errors.Add(new CommandError(error));
        }

        /// <summary>
        /// 错误列表
        /// </summary>
        public IReadOnlyList<CommandError> Errors => _errors.AsReadOnly();

        /// <summary>
        /// 实例化一个状态为fail的DispatchResult
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        public static CommandResult Failure(string error)
        {
            // Always produces a failed result holding exactly one error.
            return new CommandResult(error);
        }

        /// <summary>
        /// 实例化一个DispatchResult并设置一条错误信息
        /// </summary>
        /// <param name="errorMessage"></param>
        public CommandResult(string errorMessage)
        {
            AddError(errorMessage);
        }
    }
    
    
    /// <summary>
    /// Result carrying data; Data stays default on failure, so read it only when Success is true.
    /// </summary>
    public class CommandResult<TData>
    {
        /// <summary>
        /// 是否成功
        /// <para>无任何<see cref="T:DrabeVex.CommandError" />  错误信息,则进入成功操作</para>
        /// </summary>
        public bool Success => _errors.Count == 0;

        /// <summary>
        /// 是否失败
        /// </summary>
        public bool Fail => _errors.Count > 0;

        private CommandResult()
        {
            Data = default;
        }

        /// <summary>
        /// 业务数据
        /// </summary>
        public TData? Data { get; private set; }

        /// <summary>
        /// Success depends only on errors, so a null data value still counts as success.
        /// </summary>
        public static CommandResult<TData> SuccessResult(TData data) => new CommandResult<TData>()
        {
            Data = data
        };

        /// <summary>
        /// 设置一个错误信息到错误列表
        /// </summary>
        /// <param name="error"></param>
        public void AddError(string error)
        {
            _errors.Add(new CommandError(error));
        }

        /// <summary>
        /// 错误列表
        /// </summary>
        public IReadOnlyList<CommandError> Errors => _errors.AsReadOnly();

        /// <summary>
        /// 实例化一个状态为fail的DispatchResult
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        public static CommandResult Failure(string error)
        {
            // Returns the non-generic CommandResult, not CommandResult<TData>, so callers
            // expecting data get a different type.
            return new CommandResult(error);
        }

        /// <summary>
        /// 实例化一个DispatchResult并设置一条错误信息
        /// </summary>
        /// <param name="errorMessage"></param>
        public CommandResult(string errorMessage)
        {
            Data = default;
            AddError(errorMessage);
        }

        /// <summary>
        /// Declared last but field initializers run before constructor bodies, so AddError in the
        /// constructor sees an initialized list.
        /// </summary>
        private readonly List<CommandError> _errors = new List<CommandError>();
    }
}
