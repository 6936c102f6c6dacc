/*
 * Requires Page and Limit on any IPageFilter to be at least 1, so zero or negative values fail
 * validation.
 */
using FluentValidation;

namespace DrabeVex.Application
{
	/// <summary>
	/// 分页验证
	/// </summary>
	public class PageFilterValidator : AbstractValidator<IPageFilter>
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public PageFilterValidator()
		{
			RuleFor(x => x.Page).GreaterThanOrEqualTo(1).WithMessage("页码不能小于 1");
			RuleFor(x => x.Limit).GreaterThanOrEqualTo(1).WithMessage("分页条目数不能小于 1");
		}
	}
}
