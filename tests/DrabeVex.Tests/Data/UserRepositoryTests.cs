/*
 * Checks user permissions, the user that the identity service reads and the paged user list,
 * against a fixture with two users and three accounts. Permissions are integer bit sets per kind,
 * and the tests show how the checks, counts and deletes treat those bits.
 */
using DrabeVex.Application;
using DrabeVex.Application.Models;
using DrabeVex.Application.Queries;
using DrabeVex.Domain;
using DrabeVex.Repositories;
using DrabeVex.Security;
using MediatR;

namespace DrabeVex.Tests.Data;

public class UserRepositoryTests(UserRepositoryTests.Db db) : IClassFixture<UserRepositoryTests.Db>
{
    public class Db : DataFixture
    {
        public Db()
        {
            // The admin user has one enabled and one disabled account; the other user has status 0
            // and only a disabled account.
            Sql("""
                insert into user_info (user_id, name, user_status, org_full_path, roles)
                values ('ann', 'Ann', 1, 'Co/Sales', '{admin}'), ('bob', 'Bob', 0, null, '{}');
                insert into user_account (account, user_id, is_disabled)
                values ('ann', 'ann', false), ('ann2', 'ann', true), ('bob', 'bob', true);
                """).Wait();
        }
    }

    private IUserRepository Repo => db.Get<IUserRepository>();

    private static UserPermission Permission(string user, PermissionKind kind, int value) => new() { UserId = user, Kind = kind, Value = value };

    [Fact]
    public async Task A_permission_check_needs_every_bit_and_a_delete_clears_only_the_given_bits()
    {
        await Repo.InsertPermissionsAsync([Permission("ann", PermissionKind.Project, 5), Permission("bob", PermissionKind.Project, 4)]);

        Assert.True(await Repo.ExistUserPermissionAsync("ann", PermissionKind.Project));
        Assert.False(await Repo.ExistUserPermissionAsync("ann", PermissionKind.ProjectReport));
        // 5 holds bits 4 and 1, so a check for 4 passes and one for 6 fails, since bit 2 is
        // missing. Both users' values hold bit 4, which gives a count of 2.
        Assert.True(await Repo.ExistUserPermissionAsync("ann", PermissionKind.Project, 4));
        Assert.False(await Repo.ExistUserPermissionAsync("ann", PermissionKind.Project, 6));
        Assert.Equal(2, await Repo.GetPermissionUsersCount(PermissionKind.Project, 4));
        var holders = await Repo.GetPermissionUsersModels(PermissionKind.Project, 4, 10, 0);
        Assert.Equal(["Ann", "Bob"], holders.Select(u => u.Name).Order());

        // Clearing bit 4 from 5 leaves 1. A kind for which the user has no row returns false.
        Assert.True(await Repo.DeleteUserPermissionAsync("ann", PermissionKind.Project, 4));
        Assert.False(await Repo.DeleteUserPermissionAsync("ann", PermissionKind.Home, 4));
        Assert.Equal(1, (await Repo.GetUserPermissionsAsync("ann")).Single().Value);
    }

    [Fact]
    public async Task Updating_a_users_permissions_replaces_the_whole_set()
    {
        // This user id has no user_info row, yet permissions are written for it.
        await Repo.InsertPermissionsAsync([Permission("cid", PermissionKind.Project, 1), Permission("cid", PermissionKind.ArchiveProject, 1)]);

        Assert.True(await Repo.UpdateUserPermissionsAsync("cid", [
            new PermissionModel { Kind = PermissionKind.Home, Value = 1 },
            new PermissionModel { Kind = PermissionKind.Project, Value = 3 },
        ]));

        var permissions = (await Repo.GetUserPermissionsAsync("cid")).OrderBy(p => p.Kind).Select(p => (p.Kind, p.Value));
        // ArchiveProject is gone, Project now holds 3 and Home was added.
        Assert.Equal([(PermissionKind.Home, 1), (PermissionKind.Project, 3)], permissions);
    }

    [Fact]
    public async Task A_user_is_read_with_the_view_s_disabled_flag_and_roles()
    {
        var identity = db.Get<IIdentityService>();

        var ann = await identity.GetUserAsync("ann");
        var bob = await identity.GetUserAsync("bob");

        // One enabled account is enough for IsDisabled to be false, though the user also has a
        // disabled one.
        Assert.Equal(("Ann", false), (ann.Name, ann.IsDisabled));
        Assert.Equal(["admin"], ann.Roles);
        Assert.Equal((UserStatus.Disabled, true), (bob.UserStatus, bob.IsDisabled));
        Assert.Null(await identity.GetUserAsync("nobody"));
    }

    [Fact]
    public async Task The_user_list_pages_in_account_order()
    {
        // Page 2 with a limit of 1 returns a single user, the one whose account sorts last.
        var users = await db.Get<ISender>().Send(new GetAllUsersQuery { Page = 2, Limit = 1 });

        Assert.Equal("bob", Assert.Single(users).UserId);
    }
}
