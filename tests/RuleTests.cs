// Tests of the rules, branches and error paths that the jobs rest on, and of mended slips.
using Xunit;

public class RuleTests
{
    const string Roads = "road R F R F 20";

    [Fact]
    public void The_player_count_stays_between_two_and_five()
    {
        var play = new Play(Roads, start: false);
        // From 2, the third Up reaches 5 and the fourth changes nothing. Down behaves the same way
        // at 2.
        Assert.Contains("Players (0, 0) text \"5\"", play.Do("press Up", "press Up", "press Up", "press Up", "look"));
        Assert.Contains("Players (0, 0) text \"2\"", play.Do("press Down", "press Down", "press Down", "press Down", "look"));
    }

    [Fact]
    public void Drops_over_nothing_send_back_and_a_flag_on_an_older_card_keeps_following()
    {
        var play = new Play(Roads);
        // A card dropped at (3, 3), where no tile lies, returns to the draw spot.
        Assert.Contains("road(Clone) (0, -20)", play.Do("click 0 -20", "click 3 3", "look"));
        play.Lay(0, 0);
        Assert.Contains("Flag 1(Clone) (-10, -20)", play.Do("click -10 -20", "click 3 3", "look"));
        play.Do("press End turn");
        play.Lay(0, 1);
        play.Flag(0, 0, 0);
        // Player 2's flag dropped on the older origin card is not set but stays at the pointer.
        // The next click sets it on the north end of the card at (0, 1).
        Assert.Contains("Flag 2(Clone) (0, 1.33)", play.Do("click 0 1", "look"));
    }

    [Fact]
    public void A_card_dropped_where_no_free_tile_lies_stays_in_hand()
    {
        var play = new Play(Roads);
        // No free tile lies at (0.6, 0.6), so the card stays at the pointer. The next click lays
        // it.
        string dropped = play.Do("click 0 -20", "click 0.6 0.6", "look");
        Assert.DoesNotContain("exception", dropped);
        Assert.Contains("road(Clone) (0.6, 0.6)", dropped);
        Assert.Contains("road(Clone) (0, 0)", play.Do("click 0 0", "look"));
    }

    [Fact]
    public void The_last_player_has_a_crest_and_scores()
    {
        var play = new Play(Roads, players: 3);
        Assert.Contains("Erb 3 (0, -22) text \"0\"", play.Look());
        play.Lay(0, 0);
        play.Do("press End turn");
        play.Lay(0, 1);
        play.Do("press End turn");
        play.Lay(0, 2);
        // Player 3 flags the open three-card road. End pays it one point a card.
        play.Flag(0, 0, 2);
        string end = play.Do("press End", "look");
        Assert.DoesNotContain("exception", end);
        Assert.Contains("The winner is player 3", end);
        Assert.Equal("3", play.Score(3));
    }

    [Fact]
    public void A_flag_on_a_double_card_whose_road_and_city_are_both_claimed_is_refused()
    {
        var play = new Play("city-road C R F R 20 double");
        play.Lay(0, 0);
        play.Flag(0, 0, 0);
        play.Do("press Road");
        play.Lay(0, 1, turns: 2);
        play.Do("press End turn");
        play.Lay(1, 1, turns: 2);
        play.Flag(1, 1, 1);
        play.Do("press City");
        // This card's north city meets player 1's claimed city and its west road meets player 1's
        // claimed road.
        play.Lay(1, 0);
        string refused = play.Flag(0, 1, 0) + play.Look();
        Assert.DoesNotContain("Road (-2, -24)", refused);
        Assert.Contains("Erb 2 (-2, -22.5)", refused);
        // No buttons appear, player 2 keeps the turn, and the flag in hand keeps WhatToSet 0.
        Assert.Equal(0, play.FlagInHand(2).WhatToSet);
    }

    [Fact]
    public void A_road_closed_before_its_flag_pays_its_held_points_once()
    {
        var play = new Play("junction F R R R 20 ending");
        play.Lay(0, 0);
        play.Do("press End turn");
        play.Lay(0, -1, turns: 1);
        // The road closed unflagged, and the later flag pays player 2 its 2 points.
        play.Flag(0, 0, -1);
        Assert.Equal("2", play.Score(2));
    }

    [Fact]
    public void A_city_closed_before_its_flag_pays_once_and_nothing_more_at_the_end()
    {
        var play = new Play("city-cap C F F F 20");
        play.Lay(0, 0);
        play.Do("press End turn");
        play.Lay(0, 1, turns: 2);
        play.Flag(0, 0, 1);
        Assert.Equal("4", play.Score(2));
        // End adds nothing to a city already paid.
        play.Do("press End");
        Assert.Equal("4", play.Score(2));
    }
}
