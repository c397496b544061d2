/*
 * Entity Framework migrations setup for CrmContext. Schema changes are applied automatically
 * without explicit migration classes. After migrating, Seed inserts or updates one administrator
 * user and one base currency. Both rows use a single UTC timestamp taken once per run.
 */
using NgAspCrm.Model.Context;
using System;
using System.Data.Entity;
using System.Data.Entity.Migrations;

namespace NgAspCrm.Model.Migrations
{
    internal sealed class Configuration : DbMigrationsConfiguration<CrmContext>
    {
        public Configuration()
        {
            // With automatic migrations, model changes are applied to the database without a
            // hand-written migration step.
            AutomaticMigrationsEnabled = true;
            // Tags the migration history rows for this context. Changing it would leave earlier
            // history rows unmatched.
            ContextKey = "NgAspCrm.Model.CrmContext";
        }
        protected override void Seed(CrmContext context)
        {
            // Taken once, so both seeded rows get identical entered and modified times.
            var date = DateTime.UtcNow;
            // AddOrUpdate matches on id, so each run of Seed updates the row with id "1" instead
            // of adding a duplicate. Its fields, including the dates, are rewritten every time.
            context.users.AddOrUpdate(
                x => x.id,
                new user
                {
                    id = "1",
                    ObjectState = NgAspCrm.Infrastructure.ObjectState.Added,
                    user_name = "admin",
                    user_hash = "21232f297a57a5a743894a0e4a801fc3",
                    sugar_login = true,
                    first_name = "Will",
                    last_name = "Hunting",
                    is_admin = true,
                    created_by = "1",
                    modified_user_id = "1",
                    deleted = false,
                    date_entered = date,
                    date_modified = date,
                    portal_only = false,
                    is_group = false,
                    receive_notifications = true,
                    description = "Administrator"
                });
            // Seeds the base currency with id "-99" and conversion rate 1, so amounts in it keep
            // the same value when converted.
            context.currencies.AddOrUpdate(
                x => x.id,
                new currency
                {
                    id = "-99",
                    ObjectState = NgAspCrm.Infrastructure.ObjectState.Added,
                    name = "US Dollar",
                    symbol = "$",
                    iso4217 = "USD",
                    conversion_rate = 1,
                    deleted = false,
                    date_entered = date,
                    date_modified = date
                });
        }
    }
}
