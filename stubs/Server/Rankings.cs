// Stand-in servers: the leaderboards, computed from the registered accounts' results.
//
// What each board means here. Only the results of registered players count; a tutorial bonus adds
// its points to the boards of points (not to CAPTEN) and is no game. Rows go from the best down,
// ties by name, and a player with nothing on a board is not on it.
//   DAILY, WEEK, MONTH, YEAR, ALL: points, games and games won today, this week (from Monday), this
//     month, this year, ever; LASTWEEK, LASTMONTH: the same over the week or month before;
//     CAPTEN: the same over each player's first ten games of this week.
//   MONEY: the most money at the end of one game; RICHESTGAME: the same over the games won;
//   BIGGESTGAIN: the most money of one day's games together; RICHESTPLAYER: the money of all games.
//   S1COMP, S2COMP: games that went past stage 1, past stage 2; S3COMP: games won in stage 3.
//   BESTPCT: games won in a hundred games played; BESTGAME: the most points of one game.
using System;
using System.Collections.Generic;
using System.Linq;

namespace StandIn
{
    public static class Rankings
    {
        /// <summary>The rows of a board, one flat object each.</summary>
        public static List<string> Rows(string board, Accounts accounts, DateTime now)
        {
            List<GameResult> held = accounts.Results.Where(r => accounts.Find(r.Name) != null).ToList();
            List<GameResult> games = held.Where(r => !r.Tutorial).ToList();
            DateTime today = now.Date;
            DateTime week = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
            DateTime month = new DateTime(now.Year, now.Month, 1);
            DateTime end = DateTime.MaxValue;
            switch (board)
            {
                case "DAILY": return Points(held, today, end);
                case "CAPTEN": return Points(games.Where(r => r.Finished >= week).GroupBy(r => r.Name, StringComparer.OrdinalIgnoreCase)
                    .SelectMany(g => g.OrderBy(r => r.Finished).Take(10)), week, end);
                case "WEEK": return Points(held, week, end);
                case "LASTWEEK": return Points(held, week.AddDays(-7), week);
                case "MONTH": return Points(held, month, end);
                case "LASTMONTH": return Points(held, month.AddMonths(-1), month);
                case "YEAR": return Points(held, new DateTime(now.Year, 1, 1), end);
                case "ALL": return Points(held, DateTime.MinValue, end);
                case "MONEY": return Scores(games, g => g.Max(r => r.Money));
                case "RICHESTGAME": return Scores(games.Where(r => r.Won), g => g.Max(r => r.Money));
                case "BIGGESTGAIN": return Scores(games, g => g.GroupBy(r => r.Finished.Date).Max(day => day.Sum(r => r.Money)));
                case "RICHESTPLAYER": return Scores(games, g => g.Sum(r => r.Money));
                case "S1COMP": return Scores(games.Where(r => r.Stage > 1), g => g.Count());
                case "S2COMP": return Scores(games.Where(r => r.Stage > 2), g => g.Count());
                case "S3COMP": return Scores(games.Where(r => r.Stage >= 3 && r.Won), g => g.Count());
                case "BESTPCT": return Scores(games, g => g.Count(r => r.Won) * 100 / g.Count());
                case "BESTGAME": return Scores(games, g => g.Max(r => r.Points));
            }
            return new List<string>();
        }

        private static List<string> Points(IEnumerable<GameResult> results, DateTime from, DateTime to)
        {
            return results.Where(r => r.Finished >= from && r.Finished < to).GroupBy(r => r.Name, StringComparer.OrdinalIgnoreCase)
                .Select(g => new { Name = g.Key, Score = g.Sum(r => r.Points), Games = g.Count(r => !r.Tutorial), Won = g.Count(r => r.Won && !r.Tutorial) })
                .OrderByDescending(p => p.Score).ThenBy(p => p.Name, StringComparer.OrdinalIgnoreCase)
                .Select(p => Wire.Line("ranking", "player", p.Name, "score", p.Score, "games", p.Games, "won", p.Won)).ToList();
        }

        private static List<string> Scores(IEnumerable<GameResult> results, Func<IEnumerable<GameResult>, int> score)
        {
            return results.GroupBy(r => r.Name, StringComparer.OrdinalIgnoreCase)
                .Select(g => new { Name = g.Key, Score = score(g) })
                .OrderByDescending(p => p.Score).ThenBy(p => p.Name, StringComparer.OrdinalIgnoreCase)
                .Select(p => Wire.Line("ranking", "player", p.Name, "score", p.Score)).ToList();
        }
    }
}
