{"errCode": 0, "generatedId": "gen-0001"}
