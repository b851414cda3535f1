Stands in for the high-score server.
