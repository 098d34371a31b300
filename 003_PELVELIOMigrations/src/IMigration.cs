/*
 * Single-method contract through which the manager runs each migration.
 */
namespace PELVELIO.Migrations
{
    public interface IMigration
    {
        void Run();
    }
}
