/*
 * Forwards application commands to Proto.Actor actors obtained through the base class's GetActor
 * and Send helpers. Request methods wait up to TIMEOUT_SECONDS for an ActorResult and pass it to
 * GetActorResult, which turns any exception carried in the reply back into a thrown exception.
 * Update, SaveProjects, IssueProjects and the two refresh methods only send, so the caller gets no
 * reply and no error. The WorkflowEventActor PID is resolved once in the constructor and shared by
 * SaveProjects and IssueProjects; the other methods resolve a PID on every call.
 */
using NorvoRix.Actors;
using DrabeVex.Actors.Messages;
using DrabeVex.Application.Commands;
using DrabeVex.Application.Exceptions;
using Proto;
using System.Linq.Expressions;

namespace DrabeVex.Actors
{
    public class ActorService : NorvoRixActorService, IActorService
    {
        private readonly ILogger<ActorService> _logger;
        /// <summary>
        /// 1200 seconds is 20 minutes, and every RequestAsync call in this class uses it.
        /// </summary>
        private const int TIMEOUT_SECONDS = 1200;
        private const int CHILD_COUNT = 5;
        private readonly PID _projectActorPid;

        public ActorService(ActorSystem factor, ILogger<ActorService> logger) : base(factor, logger)
        {
            _logger = logger;
            // Resolving this PID once here means SaveProjects and IssueProjects always send to the
            // same PID for the lifetime of this service.
            _projectActorPid = GetActor<WorkflowEventActor>(CHILD_COUNT);
        }

        public async Task SaveAsync(IAuditInfo message)
        {
            var pid = GetActor<WorkflowSaveActor>(CHILD_COUNT);
            var result = await Root.RequestAsync<ActorResult>(pid, message, TimeSpan.FromSeconds(TIMEOUT_SECONDS));
            GetActorResult(result);
        }

        public async Task CreateReceiptAsync(CreateProjectReceiptCommand message)
        {
            var pid = GetActor<ProjectReceiptActor>(CHILD_COUNT);
            var result = await Root.RequestAsync<ActorResult>(pid, message, TimeSpan.FromSeconds(TIMEOUT_SECONDS));
            GetActorResult(result);
        }


        public async Task SubmitAsync(ISubmitAuditInfo message)
        {
            var pid = GetActor<WorkflowSubmitActor>(CHILD_COUNT);
            var result = await Root.RequestAsync<ActorResult>(pid, message, TimeSpan.FromSeconds(TIMEOUT_SECONDS));
            GetActorResult(result);
        }

        public async Task ScheduleAsync(ScheduleProjectCommand message)
        {
            // This call passes 1 to GetActor where the other request methods pass CHILD_COUNT.
            var pid = GetActor<ProjectScheduleActor>(1);
            var result = await Root.RequestAsync<ActorResult>(pid, message, TimeSpan.FromSeconds(TIMEOUT_SECONDS));
            GetActorResult(result);
        }

        /// <summary>
        /// Does nothing when the reply has no exception. Otherwise it rethrows the exception to the
        /// caller of the request method. PreconditionException and ValidationException are rethrown
        /// without logging; any other exception is logged at error level first.
        /// </summary>
        private void GetActorResult(ActorResult result)
        {
            if (result.Exception != null)
            {
                if (result.Exception is not PreconditionException && result.Exception is not ValidationException)
                {
                    //非流程校验错误
                    _logger.LogError("Actor 执行发生异常: {@ex}", result.Exception);
                }
                throw result.Exception;
            }
        }
        public void Update(UpdateTaskInfoCommand message)
        {
            var pid = GetActor<TaskInfoActor>(CHILD_COUNT);
            Root.Send(pid, message);
        }

        public async Task<string> NewAuditCode(AuditType type)
        {
            var pid = GetActor<AuditCodeActor>(CHILD_COUNT);
            // The reply is read directly as a string, so this path does not go through
            // GetActorResult.
            return await Root.RequestAsync<string>(pid, new NewTaskIdCommand { Type = type }, TimeSpan.FromSeconds(TIMEOUT_SECONDS));
        }


        public void SaveProjects(SaveProjectsRequest msg)
        {
            Root.Send(_projectActorPid, msg);
        }

        public void IssueProjects(IssueProjectsRequest msg)
        {
            Root.Send(_projectActorPid, msg);
        }
        /// <summary>
        /// 更新简表
        /// </summary>
        public void RefreshProjectLight(Int64 projectId, Boolean isIncludeAncestors = false)
        {
            // Sends through the base Send<T> helper instead of an explicit PID, so no reply or
            // failure reaches the caller.
            base.Send<ProjectLightActor>(new UpdateProjectLightMessage { ProjectId = projectId, IsIncludeAncestors = isIncludeAncestors });
        }

        /// <summary>
        /// 更新全部简表
        /// </summary>
        public void RefreshAllProjectLight()
        {
            base.Send<ProjectLightActor>(new UpdateAllProjectLightMessage());
        }


    }    
}
